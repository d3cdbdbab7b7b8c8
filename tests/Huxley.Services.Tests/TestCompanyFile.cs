using System;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace Huxley.Services.Tests
{
    /// <summary>
    /// A new AU company file in the temp folder, for one test class (use it as an IClassFixture).
    /// </summary>
    public sealed class TestCompanyFile : IDisposable
    {
        public TestCompanyFile()
        {
            Application = new Application();
            Path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), Guid.NewGuid() + ".hux");
            CompanyFile = new CompanyFile(Application, new Connection(Path), new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false));
            using var uow = (HuxleyDataContext)CompanyFile.GetNewUnitOfWork();
            uow.Database.EnsureCreated();
        }

        public Application Application { get; }

        public CompanyFile CompanyFile { get; }

        public string Path { get; }

        public void Dispose()
        {
            CompanyFile.Dispose();
            File.Delete(Path);
        }
    }
}
