using System;
using System.IO;
using System.Linq;
using System.Threading;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace Huxley.Services.Tests
{
    /// <summary>
    /// A new AU company file in the temp folder, for one test class (use it as an IClassFixture). The company
    /// file service makes one file for the test run; each fixture works on a copy of it, opened by the Application
    /// with the administrator logged in.
    /// </summary>
    public class TestCompanyFile : IDisposable
    {
        public const string CompanyName = "Test Company";

        public const string Administrator = "Administrator";

        private static readonly Lazy<string> Template = new Lazy<string>(CreateTemplate, LazyThreadSafetyMode.ExecutionAndPublication);

        public TestCompanyFile() : this(Template.Value)
        {
        }

        protected TestCompanyFile(string template)
        {
            Application = new Application();
            Path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), Guid.NewGuid() + ".hux");
            File.Copy(template, Path);
            CompanyFile = (CompanyFile)Application.GetCompanyFileWithFileKeyData(new Connection(Path));
            Application.CreateService<ILoginService>(CompanyFile).Login(Administrator, string.Empty);
        }

        public Application Application { get; }

        public CompanyFile CompanyFile { get; }

        public string Path { get; }

        public T Service<T>() where T : class
        {
            return Application.CreateService<T>(CompanyFile);
        }

        /// <summary>Lets recorded transactions be changed and deleted, or not (a new company file does not).</summary>
        public void SetChangeableTransactions(bool changeable)
        {
            using (var uow = (VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<VALNEVIK.Huxley.BusinessLayer.Entities.CompanyPreferences>().First().ChangeableTransactions = changeable;
                uow.SubmitChanges();
            }
        }

        /// <summary>Links the account to the setting type (the file's setting row of the type).</summary>
        public void Link(VALNEVIK.Huxley.API.Core.DefaultAccountSettingType type, int? accountId)
        {
            using (var uow = (VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<VALNEVIK.Huxley.BusinessLayer.Core.DefaultAccountSetting>().Single(d => d.SettingType == type).AccountId = accountId;
                uow.SubmitChanges();
            }
        }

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
                CurrentFinancialYear = 2027,
                LastFinancialMonth = 6,
                ConversionMonth = new DateTime(2025, 7, 1),
                CompanyName = CompanyName
            };
        }

        /// <summary>
        /// Copies the new company file that the fixtures start from to the path, for a test that changes the file itself.
        /// </summary>
        public static void CopyTemplate(string path)
        {
            File.Copy(Template.Value, path);
        }

        public void Dispose()
        {
            CompanyFile.Dispose();
            File.Delete(Path);
        }

        private static string CreateTemplate()
        {
            return CreateTemplate(NewSettings);
        }

        protected static string CreateTemplate(Func<string, NewCompanyFileSettings> settings)
        {
            var path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), Guid.NewGuid() + ".hux");
            new Application().CreateService<ICompanyFileService>(null).CreateDatabase(settings(path));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(path);
            return path;
        }
    }

    /// <summary>
    /// A new NZ company file (the full NZ accounts list), made once for the test run like the AU one.
    /// </summary>
    public sealed class TestNZCompanyFile : TestCompanyFile
    {
        private static readonly Lazy<string> NZTemplate = new Lazy<string>(() => CreateTemplate(NewNZSettings), LazyThreadSafetyMode.ExecutionAndPublication);

        public TestNZCompanyFile() : base(NZTemplate.Value)
        {
        }

        public static NewCompanyFileSettings NewNZSettings(string path)
        {
            var settings = NewSettings(path);
            settings.Country = ComplianceRegion.NewZealand;
            settings.AccountsListType = (int)AccountsListType.FullNz;
            settings.LastFinancialMonth = 3;
            return settings;
        }
    }

    /// <summary>
    /// A new AU company file whose payroll the payroll settings service has set up for the payroll year 2027 (its
    /// system payroll categories and the settings that point at them), as a user sets it up; made once for the test run.
    /// </summary>
    public sealed class TestPayrollCompanyFile : TestCompanyFile
    {
        public const int PayrollYear = 2027;

        private static readonly Lazy<string> PayrollTemplate = new Lazy<string>(CreatePayrollTemplate, LazyThreadSafetyMode.ExecutionAndPublication);

        public TestPayrollCompanyFile() : base(PayrollTemplate.Value)
        {
        }

        /// <summary>Sets up the file's payroll for the payroll year through the payroll settings service.</summary>
        public static VALNEVIK.Huxley.API.Entities.PayrollAU.IPayrollSettings SetUpPayroll(TestCompanyFile file)
        {
            var service = file.Service<VALNEVIK.Huxley.API.Services.PayrollAU.IPayrollSettingsService>();
            var settings = service.GetNewItem();
            settings.CurrentYear = PayrollYear;
            return service.InsertPayrollSettingsAndSystemPayrollCategories(settings);
        }

        private static string CreatePayrollTemplate()
        {
            var path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), Guid.NewGuid() + ".hux");
            using (var file = new TestCompanyFile())
            {
                SetUpPayroll(file);
                File.Copy(file.Path, path);
            }
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(path);
            return path;
        }
    }
}
