/*
 * Exercises the company file service and the login service against the company file that the
 * TestCompanyFile fixture makes once per class and shares among these tests. The tests check the
 * reference data a new file is seeded with, including company, tax code, chart, linked accounts,
 * administrator and licence. They check that a sale and a bill on the linked accounts save without
 * warnings. They check that version and user details can be read by path without opening the file,
 * and how logins and session ids are accepted or refused. NewDataManagerTests, further down,
 * checks the per-region lookup of seed data with no file at all.
 */
using System;
using System.IO;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using Huxley.Services.Tests.Accounting;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class CompanyFileServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CompanyFileServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Each use builds a new service with a null company file; the calls below pass a path or
        /// settings instead of an open file.
        /// </summary>
        private ICompanyFileService Service => _file.Application.CreateService<ICompanyFileService>(null);

        [Fact]
        public void CreateDatabase_WritesTheReferenceData()
        {
            var app = _file.Application;
            var cf = _file.CompanyFile;
            // Each assertion reads one part of the seed data through its own service on the
            // fixture's open file; the count of 36 pins how many identifier sequence rows a new
            // file gets.
            Assert.Equal(TestCompanyFile.CompanyName, app.CreateService<ICompanyService>(cf).GetCompany().CompanyName);
            Assert.NotNull(app.CreateService<ITaxCodeService>(cf).GetTaxCodeByCode("GST"));
            Assert.Equal("Business Bank Account", app.CreateService<IAccountService>(cf).GetAccountByIdentifier("1-1110").AccountName);
            Assert.NotNull(app.CreateService<IUserService>(cf).GetUser(TestCompanyFile.Administrator));
            Assert.Equal(36, app.CreateService<VALNEVIK.Huxley.Services.API.Entities.ISAPIIdentifierSequenceService>(cf).ItemCount());
            Assert.Equal(ComplianceRegion.AU, cf.ProductProfile.ComplianceRegion);
            // A new file's licence starts unactivated, with its next check date after today.
            var licence = app.CreateService<ILicenceService>(cf).GetCompanyFileLicence();
            Assert.False(licence.IsActivated);
            Assert.True(licence.NextCheckDate > DateTime.Today);
        }

        [Fact]
        public void ANewFile_LinksItsReceivablesAndPayables_SoASaleAndABillOnThemSaveWithoutWarnings()
        {
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 9, 14);
            // Header and line accounts are looked up by identifier in the seeded chart, so the
            // test also fails if the chart lacks any of them.
            sale.AccountId = accounts.GetAccountByIdentifier("1-1200").Id;
            sale.CardId = _file.NewCustomer("CUS-LINKED");
            // The layout property is set to the service layout before any line is added.
            sale.Properties.Add(EventPropertyKeys.Layout, new PropertyObject(SaleLayoutType.Service));
            var saleLine = sales.GetNewLine();
            saleLine.AccountId = accounts.GetAccountByIdentifier("4-1000").Id;
            saleLine.Amount.Value = 40m;
            sale.Lines.Add(saleLine);
            // Warnings come back through the out parameter rather than as exceptions, and both
            // lists are checked only after the sale and the bill are inserted.
            sales.InsertItem(sale, out var saleWarnings);

            var bills = _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);
            var bill = bills.GetNewItem();
            bill.DateOccurred = new DateTime(2026, 9, 14);
            bill.AccountId = accounts.GetAccountByIdentifier("2-1400").Id;
            bill.CardId = _file.NewSupplier("Linked Supplier", "SUP-LINKED");
            var billLine = bills.GetNewLine();
            billLine.AccountId = accounts.GetAccountByIdentifier("6-1000").Id;
            billLine.Amount.Value = 25m;
            bill.Lines.Add(billLine);
            bills.InsertItem(bill, out var billWarnings);

            Assert.Empty(saleWarnings);
            Assert.Empty(billWarnings);
        }

        [Fact]
        public void ANewFilesChart_PassesTheAccountRules_AndItsLinkedAccountsSaveAsTheyAre()
        {
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            // Every seeded account is run through the account rules; only results of Error
            // severity fail the test, so warnings are allowed.
            foreach (var account in accounts.GetAllItems())
            {
                Assert.DoesNotContain(accounts.Validate(account), r => r.Severity == Severity.Error);
            }
            // Sub-account parenting is part of the seed: 1-5100 must sit under 1-5000.
            Assert.Equal(accounts.GetAccountByIdentifier("1-5000").Id, accounts.GetAccountByIdentifier("1-5100").ParentAccountId);

            // The undeposited funds account must be set for the linked accounts to be saved.
            var links = (VALNEVIK.Huxley.Services.API.Core.ISAPIDefaultAccountSettingsService)_file.CompanyFile.DefaultAccountSettingsService;
            // Writing the current defaults back unchanged must succeed; the undeposited funds link
            // is then resolved to its account and checked by name.
            links.UpdateDefaultAccounts(links.GetDefaultAccounts());
            Assert.Equal("Undeposited Funds", accounts.GetItemById(links.GetDefaultAccount(DefaultAccountSettingType.UndepositedFundsAccount).AccountId.Value).AccountName);
        }

        [Fact]
        public void CreateDatabase_RelativePath_IsRefused()
        {
            // A bare file name is a relative path; CreateDatabase throws ArgumentException naming
            // the settings parameter.
            var settings = TestCompanyFile.NewSettings("Company.hux");
            var e = Assert.Throws<ArgumentException>(() => Service.CreateDatabase(settings));
            Assert.Equal("newCompanyFileSettings", e.ParamName);
            // The refusal leaves no file in the working directory.
            Assert.False(File.Exists("Company.hux"));
        }

        [Fact]
        public void FileIsReadBackWithoutOpeningIt()
        {
            // The product profile, application version and schema version are read straight from
            // the file at the path, with no open company file involved.
            var version = Service.GetCompanyFileVersion(_file.Path);
            Assert.Equal(ProductCode.Huxley, version.ProductProfile.ProductCode);
            Assert.Equal(ComplianceRegion.AU, version.ProductProfile.ComplianceRegion);
            Assert.Equal(_file.Application.Version.Major, version.VersionMajor);
            Assert.Equal(DatabaseSchemaVersion.Current, version.SchemaMajorVersion);
            Assert.Equal(string.Empty, Service.GetCompanyFileDataFileGuid(_file.Path));
            // User checks also go by path: the right password passes, while a wrong password or an
            // unknown user name fails.
            Assert.True(Service.IsValidCompanyFileUser(_file.Path, TestCompanyFile.Administrator, string.Empty));
            Assert.False(Service.IsValidCompanyFileUser(_file.Path, TestCompanyFile.Administrator, "wrong"));
            Assert.False(Service.IsValidCompanyFileUser(_file.Path, "Nobody", string.Empty));
        }

        [Fact]
        public void GetCompanyFileVersion_OfAMissingFile_IsRefused()
        {
            // A missing file is reported as HuxleyApplicationException with the FileDoesNotExist
            // code.
            var e = Assert.Throws<HuxleyApplicationException>(() => Service.GetCompanyFileVersion(_file.Path + ".missing"));
            Assert.Equal(ExceptionCodes.FileDoesNotExist, e.Code);
        }

        [Fact]
        public void Login_AsTheAdministrator_IsListedAmongTheUsersLoggedOn()
        {
            // A successful login returns a session with a non-empty id, and the user then appears
            // among the values GetUsersLoggedOn reads for the file path.
            var session = _file.Application.CreateService<ILoginService>(_file.CompanyFile).Login(TestCompanyFile.Administrator, string.Empty);
            Assert.NotEqual(Guid.Empty, session.SessionId);
            Assert.Equal(TestCompanyFile.Administrator, session.User.UserName);
            Assert.Contains(TestCompanyFile.Administrator, Service.GetUsersLoggedOn(_file.Path).Values);
        }

        [Fact]
        public void Login_WithTheWrongPassword_IsRefused()
        {
            var login = _file.Application.CreateService<ILoginService>(_file.CompanyFile);
            // A bad password throws HuxleySecurityException carrying LoginFailedBadCredentials.
            var e = Assert.Throws<HuxleySecurityException>(() => login.Login(TestCompanyFile.Administrator, "wrong"));
            Assert.Equal(ExceptionCodes.LoginFailedBadCredentials, e.Code);
        }

        [Fact]
        public void Login_WithASessionId_ResumesThatSession_AndSystemLoginRefusesAnOrdinaryUser()
        {
            var login = _file.Application.CreateService<ILoginService>(_file.CompanyFile);
            var sessionId = login.Login(TestCompanyFile.Administrator, string.Empty).SessionId;
            // Passing back a live session id resumes it and returns the same id; a random unknown
            // id throws HuxleySessionTimeoutException instead.
            Assert.Equal(sessionId, login.Login(TestCompanyFile.Administrator, string.Empty, sessionId).SessionId);
            Assert.Throws<HuxleySessionTimeoutException>(() => login.Login(TestCompanyFile.Administrator, string.Empty, Guid.NewGuid()));
            // SystemLogin refuses the administrator with the SystemUserNotAllowedToLogin code.
            var e = Assert.Throws<HuxleySecurityException>(() => login.SystemLogin(TestCompanyFile.Administrator));
            Assert.Equal(ExceptionCodes.SystemUserNotAllowedToLogin, e.Code);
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
            // GetObject returns seed XML as a string; for the AU profile all three keys resolve,
            // and each is checked by its root element.
            var au = new VALNEVIK.Huxley.Services.Core.NewDataManager(new ProductProfile(ComplianceRegion.AU, ProductCode.Huxley, false));
            Assert.Contains("<linkedAccounts>", (string)au.GetObject("LinkedAccount"));
            Assert.Contains("<ChartOfAccounts>", (string)au.GetObject("Account"));
            Assert.Contains("<reservedWords>", (string)au.GetObject("DatabaseName"));

            var nz = new VALNEVIK.Huxley.Services.Core.NewDataManager(new ProductProfile(ComplianceRegion.NZ, ProductCode.Huxley, false));
            // For the NZ profile the Account key resolves to nothing, and GetObject returns null
            // rather than throwing.
            Assert.Null(nz.GetObject("Account"));
        }
    }
}
