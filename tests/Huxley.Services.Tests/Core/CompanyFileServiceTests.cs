using System;
using System.IO;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    /// <summary>
    /// A local company file made the way the company file service makes one, up to its users: the schema of the
    /// local database factory's manager, the file's key data, its licence on the trial period, and the
    /// administrator with no password.
    /// </summary>
    public sealed class LicensedCompanyFile : IDisposable
    {
        public const string Administrator = "Administrator";

        public LicensedCompanyFile()
        {
            Application = new Application();
            Path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), Guid.NewGuid() + ".hux");
            new SQLCompactCompanyFileManager(Path).CreateDatabase(Application.Version, Application.Settings.FeatureSetMask);
            using (var noKeyFile = Application.GetCompanyFile(new Connection(Path)))
            {
                using (var uow = ((ISAPICompanyFile)noKeyFile).GetSummaryDataSession())
                {
                    new FileProfileRepository().CreateCompanyFileKeyData(uow);
                }
                Application.CreateService<ILicenceService>(noKeyFile)
                    .CreateLicence(null, new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false), "Test Company");
            }
            CompanyFile = (CompanyFile)Application.GetCompanyFileWithFileKeyData(new Connection(Path));
            Application.CreateService<IUserService>(CompanyFile).CreateNewUser(Administrator, string.Empty, new int[0]);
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

    public class CompanyFileServiceTests : IClassFixture<LicensedCompanyFile>
    {
        private readonly LicensedCompanyFile _file;

        public CompanyFileServiceTests(LicensedCompanyFile file)
        {
            _file = file;
        }

        private ICompanyFileService Service => _file.Application.CreateService<ICompanyFileService>(null);

        [Fact]
        public void CreateDatabase_AtARelativePath_IsRefused()
        {
            var settings = TestCompanyFile.NewSettings("Company.hux");
            var e = Assert.Throws<ArgumentException>(() => Service.CreateDatabase(settings));
            Assert.Equal("newCompanyFileSettings", e.ParamName);
            Assert.False(File.Exists("Company.hux"));
        }

        [Fact]
        public void OpenedFile_HasTheProductProfileOfItsLicence()
        {
            Assert.Equal(ComplianceRegion.AU, _file.CompanyFile.ProductProfile.ComplianceRegion);
            Assert.Equal(ProductCode.Huxley, _file.CompanyFile.ProductProfile.ProductCode);
        }

        [Fact]
        public void FileIsReadBackWithoutOpeningIt()
        {
            var version = Service.GetCompanyFileVersion(_file.Path);
            Assert.Equal(ProductCode.Huxley, version.ProductProfile.ProductCode);
            Assert.Equal(ComplianceRegion.AU, version.ProductProfile.ComplianceRegion);
            Assert.Equal(_file.Application.Version.Major, version.VersionMajor);
            Assert.Equal(DatabaseSchemaVersion.Current, version.SchemaMajorVersion);
            Assert.Equal(string.Empty, Service.GetCompanyFileDataFileGuid(_file.Path));
            Assert.True(Service.IsValidCompanyFileUser(_file.Path, LicensedCompanyFile.Administrator, string.Empty));
            Assert.False(Service.IsValidCompanyFileUser(_file.Path, LicensedCompanyFile.Administrator, "wrong"));
            Assert.False(Service.IsValidCompanyFileUser(_file.Path, "Nobody", string.Empty));
        }

        [Fact]
        public void GetCompanyFileVersion_OfAMissingFile_IsRefused()
        {
            var e = Assert.Throws<HuxleyApplicationException>(() => Service.GetCompanyFileVersion(_file.Path + ".missing"));
            Assert.Equal(ExceptionCodes.FileDoesNotExist, e.Code);
        }

        [Fact]
        public void Login_AsTheAdministrator_IsListedAmongTheUsersLoggedOn()
        {
            var session = _file.Application.CreateService<ILoginService>(_file.CompanyFile).Login(LicensedCompanyFile.Administrator, string.Empty);
            Assert.NotEqual(Guid.Empty, session.SessionId);
            Assert.Equal(LicensedCompanyFile.Administrator, session.User.UserName);
            Assert.Contains(LicensedCompanyFile.Administrator, Service.GetUsersLoggedOn(_file.Path).Values);
        }

        [Fact]
        public void Login_WithTheWrongPassword_IsRefused()
        {
            var login = _file.Application.CreateService<ILoginService>(_file.CompanyFile);
            var e = Assert.Throws<HuxleySecurityException>(() => login.Login(LicensedCompanyFile.Administrator, "wrong"));
            Assert.Equal(ExceptionCodes.LoginFailedBadCredentials, e.Code);
        }
    }
}

namespace Huxley.Services.Tests.Core
{
    public class NewDataManagerTests
    {
        [Fact]
        public void GetObject_LooksFromTheProductToTheRoot()
        {
            var au = new VALNEVIK.Huxley.Services.Core.NewDataManager(new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false));
            Assert.Contains("<linkedAccounts>", (string)au.GetObject("LinkedAccount"));
            Assert.Contains("<ChartOfAccounts>", (string)au.GetObject("Account"));
            Assert.Contains("<reservedWords>", (string)au.GetObject("DatabaseName"));

            var nz = new VALNEVIK.Huxley.Services.Core.NewDataManager(new ProductProfile(ComplianceRegion.NZ, ProductCode.Huxley, false));
            Assert.Null(nz.GetObject("Account"));
        }
    }
}
