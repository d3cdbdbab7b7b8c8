/*
 * Tests the Australian payroll category services against a company file set up with payroll. The
 * payroll set-up must make its system categories in one transaction, point the payroll settings at
 * them, and refuse to run a second time. New expense and deduction categories must take the gross
 * wages group as their calculation basis and limit. Removing a deduction must take it off a wages
 * category's exemptions, but only once the caller's unit of work is submitted. Most tests share
 * one fixture file; the set-up test makes its own file.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class PayrollCategoryServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        /// <summary>
        /// Typed as the base fixture, which compiles because the constructor's
        /// TestPayrollCompanyFile converts to TestCompanyFile.
        /// </summary>
        private readonly TestCompanyFile _file;

        public PayrollCategoryServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            // Casting through object lets the created service be converted to T with no
            // compile-time conversion between CreateService's return type and T.
            return (T)(object)_file.Application.CreateService<T>(_file.CompanyFile);
        }

        [Fact]
        public void PayrollSetUp_MakesItsSystemCategoriesInOneTransaction_AndTheSettingsPointAtThem()
        {
            // A separate file, disposed at the end, keeps the failed set-up, the real set-up and
            // the refused re-run away from the shared fixture.
            using (var file = new TestCompanyFile())
            {
                // Without a linked deductions account the set-up stops at its deductions and leaves nothing behind.
                var deductionsAccountId = file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Deductions).AccountId;
                // Unlinking the deductions account makes the set-up throw.
                file.Link(DefaultAccountSettingType.Deductions, null);
                Assert.Throws<InvalidOperationException>(() => TestPayrollCompanyFile.SetUpPayroll(file));
                // No wages categories remain, so the categories made before the failure were
                // rolled back with it rather than left behind.
                Assert.Empty(file.Service<IWagesPayrollCategoryService>().GetAllItems());
                // Restores the original link so the next set-up can complete.
                file.Link(DefaultAccountSettingType.Deductions, deductionsAccountId);

                TestPayrollCompanyFile.SetUpPayroll(file);

                var settings = file.Service<IPayrollSettingsService>().GetPayrollSettings();
                var wages = file.Service<IWagesPayrollCategoryService>();
                Assert.Equal("Base Hourly", wages.GetItemById(settings.DefaultHourlyWagesPayrollCategoryId).Description);
                Assert.Equal(1m, wages.GetAllItems().Single(w => w.Description == "Bonus").PayRateMultiplier);
                Assert.Equal("Gross Wages", file.Service<IWagesGroupPayrollCategoryService>().GetDefaultGrossWagesGroup().Description);
                var leave = file.Service<IEntitlementPayrollCategoryService>().GetAllItems().Single(e => e.Description == "Annual leave Full time hourly");
                // The annual leave entitlement must be calculated on the same gross hours category
                // that the settings name as their default.
                Assert.Equal(settings.DefaultGrossHoursPayrollCategoryId, leave.CalculationBasisPayrollCategory.PayrollCategoryId);
                Assert.Equal("WorkCover", file.Service<IExpensePayrollCategoryService>().GetAllItems().Single().Description);
                // Once payroll is set up, a second set-up is refused. The NotSupportedException
                // comes wrapped in a HuxleyApplicationException.
                var refused = Assert.Throws<HuxleyApplicationException>(() => TestPayrollCompanyFile.SetUpPayroll(file));
                Assert.IsType<NotSupportedException>(refused.InnerException);
            }
        }

        [Fact]
        public void NewExpenseCategory_SavesWithItsDefaults_OnTheGrossWagesGroup()
        {
            var expenses = Service<IExpensePayrollCategoryService>();
            var expense = expenses.GetNewItem();
            expense.Description = "Payroll Tax Levy";
            // The item is read back by the id InsertItem returns, so the asserts check the stored
            // values, not the object held in memory.
            var saved = expenses.GetItemById(expenses.InsertItem(expense).Id);

            var grossWagesId = Service<IWagesGroupPayrollCategoryService>().GetDefaultGrossWagesGroup().Id;
            // The new expense had only a description set, so both its basis and its limit come
            // from the defaults: the settings' gross wages group.
            Assert.Equal(grossWagesId, saved.CalculationBasisPayrollCategory.PayrollCategoryId);
            Assert.Equal(ExpenseCalculationBasisPayrollCategoryType.WagesGroup, saved.CalculationBasisPayrollCategory.PayrollCategoryTypeEnum);
            Assert.Equal(grossWagesId, saved.LimitPayrollCategory.PayrollCategoryId);
        }

        [Fact]
        public void Deduction_KeepsItsReferences_AndRemovingItTakesItOffTheWagesExemptions()
        {
            var groupId = Service<IWagesGroupPayrollCategoryService>().GetDefaultGrossWagesGroup().Id;
            var deductions = Service<IDeductionPayrollCategoryService>();
            // A new file links its Deductions Payable account, which the new category takes; its basis is the
            // settings' gross wages.
            var deduction = deductions.GetNewItem();
            deduction.Description = "Union Levy";
            deduction.CalculationBasis = DeductionCalculationBasis.PercentageOfThisTypeOfWages;
            // InsertItem returns the saved deduction, whose Id is used both for the read-back and
            // as the exemption's target below.
            deduction = deductions.InsertItem(deduction);

            var read = deductions.GetItemById(deduction.Id);
            Assert.Equal(groupId, read.CalculationBasisPayrollCategory.PayrollCategoryId);
            Assert.Equal(DeductionCalculationBasisPayrollCategoryType.WagesGroup, read.CalculationBasisPayrollCategory.PayrollCategoryTypeEnum);
            Assert.Equal(groupId, read.LimitPayrollCategory.PayrollCategoryId);

            var wagesService = Service<IWagesPayrollCategoryService>();
            // An hourly wages category is given one exemption pointing at the new deduction, and
            // the read-back confirms it was stored.
            var wages = wagesService.GetNewHourlyWagesItem();
            wages.Description = "Overtime (3x)";
            var exemption = wagesService.GetNewWagesExemptPayrollCategoryRef();
            exemption.PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Deduction;
            exemption.PayrollCategoryId = deduction.Id;
            wages.ExemptPayrollCategories.Add(exemption);
            wages = wagesService.InsertItem(wages);
            Assert.Single(wagesService.GetItemById(wages.Id).ExemptPayrollCategories);

            // RemoveWagesDeductionExemption works inside the caller's unit of work. It is reached
            // through the internal service interface, and the removal is only stored when
            // SubmitChanges runs.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIWagesPayrollCategoryService)wagesService).RemoveWagesDeductionExemption(uow, deduction.Id);
                uow.SubmitChanges();
            }

            // After the submit, the wages category has no exemptions left.
            Assert.Empty(wagesService.GetItemById(wages.Id).ExemptPayrollCategories);
        }
    }
}
