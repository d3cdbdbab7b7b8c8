using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class PayrollCategoryServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayrollCategoryServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return (T)(object)_file.Application.CreateService<T>(_file.CompanyFile);
        }

        [Fact]
        public void PayrollSettings_PointToTheGrossWagesGroup_AndThereIsOnlyOne()
        {
            var wagesGroups = Service<IWagesGroupPayrollCategoryService>();
            var grossWages = wagesGroups.GetNewSystemItem();
            grossWages.Description = "Gross Wages";
            grossWages = wagesGroups.InsertItem(grossWages);

            var settingsService = Service<IPayrollSettingsService>();
            var settings = settingsService.GetNewItem();
            Assert.Equal(38m, settings.HoursInWorkWeek);
            settings.CurrentYear = 2027;
            settings.DefaultGrossWagesPayrollCategoryId = grossWages.Id;
            settingsService.InsertItem(settings);

            Assert.Equal("Gross Wages", wagesGroups.GetDefaultGrossWagesGroup().Description);
            Assert.Equal(2027, settingsService.GetPayrollSettings().CurrentYear);
            var refused = Assert.Throws<HuxleyApplicationException>(() => settingsService.InsertItem(settingsService.GetNewItem()));
            Assert.IsType<NotSupportedException>(refused.InnerException);
        }

        [Fact]
        public void Deduction_KeepsItsReferences_AndRemovingItTakesItOffTheWagesExemptions()
        {
            var group = new WagesGroupPayrollCategory { Description = "Union dues wages" };
            using (var uow = (VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<WagesGroupPayrollCategory>().InsertOnSubmit(group);
                uow.SubmitChanges();
            }
            var deductions = Service<IDeductionPayrollCategoryService>();
            // A new file links its Deductions Payable account, which the new category takes.
            var deduction = deductions.GetNewItem(group.Id);
            deduction.Description = "Union Fee";
            deduction.CalculationBasis = DeductionCalculationBasis.PercentageOfThisTypeOfWages;
            deduction = deductions.InsertItem(deduction);

            var read = deductions.GetItemById(deduction.Id);
            Assert.Equal(group.Id, read.CalculationBasisPayrollCategory.PayrollCategoryId);
            Assert.Equal(DeductionCalculationBasisPayrollCategoryType.WagesGroup, read.CalculationBasisPayrollCategory.PayrollCategoryTypeEnum);
            Assert.Equal(group.Id, read.LimitPayrollCategory.PayrollCategoryId);

            var wagesService = Service<IWagesPayrollCategoryService>();
            var wages = wagesService.GetNewHourlyWagesItem();
            wages.Description = "Overtime";
            var exemption = wagesService.GetNewWagesExemptPayrollCategoryRef();
            exemption.PayrollCategoryTypeEnum = WagesExemptPayrollCategoryType.Deduction;
            exemption.PayrollCategoryId = deduction.Id;
            wages.ExemptPayrollCategories.Add(exemption);
            wages = wagesService.InsertItem(wages);
            Assert.Single(wagesService.GetItemById(wages.Id).ExemptPayrollCategories);

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIWagesPayrollCategoryService)wagesService).RemoveWagesDeductionExemption(uow, deduction.Id);
                uow.SubmitChanges();
            }

            Assert.Empty(wagesService.GetItemById(wages.Id).ExemptPayrollCategories);
        }
    }
}
