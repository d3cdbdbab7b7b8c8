using System;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace Huxley.Example
{
    /// <summary>
    /// Does the host's part: creates the Application, opens the company file in the folder given, and prints
    /// what the services return.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            Directory.CreateDirectory(folder);
            var application = new Application();
            using var companyFile = new CompanyFile(application, new Connection(Path.Combine(folder, "Company.hux")),
                new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false));
            using (var uow = (HuxleyDataContext)companyFile.GetNewUnitOfWork())
            {
                uow.Database.EnsureCreated();
            }
            var tags = application.CreateService<ITagService>(companyFile);
            Console.WriteLine("Tags: " + tags.ItemCount());
            return 0;
        }
    }
}
