using System;
using System.IO;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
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

        /// <summary>
        /// The settings of a new AU company file at the path, with the full accounts list.
        /// </summary>
        public static NewCompanyFileSettings NewSettings(string path)
        {
            return new NewCompanyFileSettings
            {
                FileLocation = CompanyFileLocation.LocalOnly,
                DatabaseFileName = path,
                Country = ComplianceRegion.AU,
                ProductCode = (int)ProductCode.Huxley,
                AccountsListType = (int)AccountsListType.FullGlobal,
                CurrentFinancialYear = 2026,
                LastFinancialMonth = 6,
                ConversionMonth = new DateTime(2025, 7, 1),
                CompanyName = "Test Company"
            };
        }

        public void Dispose()
        {
            CompanyFile.Dispose();
            File.Delete(Path);
        }
    }
}
