/*
 * Checks that saving through a service runs the entity's validation rules. Each test is refused
 * with a HuxleyValidationException whose results carry the expected code, and each test also lets
 * a corrected entity through. The user test calls IValidationService directly instead of saving.
 * The superannuation test first writes the account and wages category it needs straight through
 * the data context, and then uses the service. All tests share one company file fixture, so
 * records saved by one test remain for the others.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// One refusal and one pass through a service's save, for each entity area whose rules are in the build.
    /// </summary>
    public class EntitySaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public EntitySaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Currency_ADuplicateOrNumericCodeIsRefused_AGoodOneIsSaved()
        {
            var service = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile);
            // The first NZD must be saved, so the next insert with the same code is a duplicate.
            // An Id above zero shows that the save happened.
            var saved = service.InsertItem(new Currency { Code = "NZD", Name = "New Zealand Dollar", CurrencySymbol = "$", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 1.1m, RetrievedExchangeRate = 1.1m });
            Assert.True(saved.Id > 0);

            var duplicate = Assert.Throws<HuxleyValidationException>(() =>
                service.InsertItem(new Currency { Code = "NZD", Name = "Other", ManualExchangeRate = 1, RetrievedExchangeRate = 1 }));
            Assert.Contains(duplicate.Results, r => r.Code == ValidationCodes.CurrencyDuplicateCode);

            var numeric = Assert.Throws<HuxleyValidationException>(() =>
                service.InsertItem(new Currency { Code = "U5D", Name = "Numeric", ManualExchangeRate = 1, RetrievedExchangeRate = 1 }));
            Assert.Contains(numeric.Results, r => r.PropertyName == "Code" && r.Message == "Currency code cannot have numeric characters.");
        }

        [Fact]
        public void BasLinkOptions_ARateOver100PercentIsRefused_AGoodOneIsSaved()
        {
            var service = _file.Application.CreateService<IBASLinkOptionsService>(_file.CompanyFile);
            var options = service.GetNewBASLinkOptions();
            options.GSTFreeSalesRate = 150;

            // Single requires the over-100 rate to be the only fault in the new options.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.SetBASLinkOptions(options));
            Assert.Equal(ValidationCodes.ValueTooBig, refused.Results.Single().Code);

            // The same options object is corrected after the refusal, then saved and read back.
            options.GSTFreeSalesRate = 12.5;
            service.SetBASLinkOptions(options);
            Assert.Equal(12.5, service.GetBASLinkOptions().GSTFreeSalesRate);
        }

        [Fact]
        public void CommonRules_TakeTheBoundTheyMean_InstalmentsOf1500AreSaved_ABatchNameOf300CharactersIsRefused()
        {
            var service = _file.Application.CreateService<IBASLinkOptionsService>(_file.CompanyFile);
            var options = service.GetNewBASLinkOptions();
            // The chained assignment sets all three instalments to 1500, and the whole set must
            // pass.
            options.GSTInstalmentAmount = options.PAYGInstalmentAmount = options.FBTInstalmentAmount = 1500m;
            service.SetBASLinkOptions(options);
            Assert.Equal(1500m, service.GetBASLinkOptions().PAYGInstalmentAmount);

            var batches = _file.Application.CreateService<IReportBatchService>(_file.CompanyFile);
            var batch = batches.GetNewItem();
            batch.BatchName = new string('m', 300);
            // The 300-character name must give exactly one result, on BatchName, with the too-big
            // code.
            var refused = Assert.Throws<HuxleyValidationException>(() => batches.InsertItem(batch));
            Assert.Equal(("BatchName", ValidationCodes.ValueTooBig), (refused.Results.Single().PropertyName, refused.Results.Single().Code));
        }

        [Fact]
        public void User_ASavedUserGivenANewNameIsRefused_OneKeepingItsNamePasses()
        {
            var user = _file.Application.CreateService<IUserService>(_file.CompanyFile).CreateNewUser("Bookkeeper", "secret");
            var validation = _file.Application.CreateService<IValidationService>(_file.CompanyFile);
            // An unchanged saved user must give no results at all.
            Assert.Empty(validation.Validate(user));

            ((ISAPIUser)user).UserName = "Accountant";
            Assert.Contains(validation.Validate(user), r => r.Code == ValidationCodes.UserNameCantBeChanged);
        }

        [Fact]
        public void StatePayrollTax_ATaxableCategoryThatDoesNotExistIsRefused_OneWithoutIsSaved()
        {
            var service = _file.Application.CreateService<IStatePayrollTaxService>(_file.CompanyFile);
            var tax = new StatePayrollTax();
            var wages = service.GetNewStatePayrollTaxPayrollCategoryRef();
            wages.PayrollCategoryTypeEnum = StatePayrollTaxPayrollCategoryType.Wage;
            // Id 999 is taken not to exist in the company file. Clearing the list and inserting
            // the same object again must then succeed.
            wages.PayrollCategoryId = 999;
            tax.TaxablePayrollCategories.Add(wages);

            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(tax));
            Assert.Equal(ValidationCodes.PayrollCategoryDoesNotExist, refused.Results.Single().Code);

            tax.TaxablePayrollCategories.Clear();
            Assert.True(service.InsertItem(tax).Id > 0);
        }

        [Fact]
        public void SuperannuationExpense_WarningsComeBackWithTheSavedItem_AMissingAccountIsRefused()
        {
            // The rows are inserted with fixed RecordIDs so the category below can refer to 61 and
            // 62. The context is disposed once the changes are submitted.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Account>().InsertOnSubmit(new Account { RecordID = 61, AccountName = "Super expense", AccountType = AccountType.Expense });
                uow.GetTable<WagesGroupPayrollCategory>().InsertOnSubmit(new WagesGroupPayrollCategory { RecordID = 62, Description = "Super wages" });
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(_file.CompanyFile);
            var category = new SuperannuationExpensePayrollCategory();
            category.Description = "Employer super";
            category.ExpenseAccountId = 61;
            category.CalculationBasisPayrollCategory = new VALNEVIK.Huxley.BusinessLayer.ValueObjects.SuperannuationCalculationBasisPayrollCategoryRefVO { PayrollCategoryId = 62 };
            category.LimitPayrollCategory = new VALNEVIK.Huxley.BusinessLayer.ValueObjects.SuperannuationLimitPayrollCategoryRefVO { PayrollCategoryId = 62 };

            // Setting only ExpenseAccountId is not enough; the save must report AccountId as
            // required.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(category));
            Assert.Contains(refused.Results, r => r.PropertyName == "AccountId" && r.Code == ValidationCodes.RequiredField);

            category.AccountId = 61;
            // With AccountId set the save goes through. The out results hold exactly one warning,
            // which comes back alongside the saved item instead of being thrown.
            var saved = service.InsertItem(category, out var results);
            Assert.True(saved.Id > 0);
            var warning = Assert.Single(results);
            Assert.Equal((Severity.Warning, ValidationCodes.SuperannuationExpenseIsLiablityAccountValidationFailure), (warning.Severity, warning.Code));
        }
    }
}
