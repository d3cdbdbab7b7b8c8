using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class CloseAPayrollYearServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CloseAPayrollYearServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        [Fact]
        public void ClosingTheYear_CarriesLeaveThatCarriesOver_AndMovesTheYear()
        {
            var settingsService = Service<IPayrollSettingsService>();
            var settings = settingsService.GetNewItem();
            settings.CurrentYear = 2027;
            settingsService.InsertItem(settings);

            var wagesService = Service<IWagesPayrollCategoryService>();
            var wages = wagesService.GetNewHourlyWagesItem();
            wages.Description = "Base Hourly";
            wages = wagesService.InsertItem(wages);

            var entitlements = Service<IEntitlementPayrollCategoryService>();
            var annualLeave = entitlements.GetNewItem(wages.Id);
            annualLeave.Description = "Annual Leave";
            annualLeave.EndYearCarryOverEntitlement = true;
            annualLeave = entitlements.InsertItem(annualLeave);
            var sickLeave = entitlements.GetNewItem(wages.Id);
            sickLeave.Description = "Personal Leave";
            sickLeave = entitlements.InsertItem(sickLeave);

            var detailsService = Service<IEmployeePayrollDetailsService>();
            var details = detailsService.GetNewItem();
            details.EmployeeId = 700;
            var annualAccrual = detailsService.GetNewEntitlementAccrual(annualLeave.Id, 2027);
            annualAccrual.CarryOver = 10m;
            details.EntitlementAccruals.Add(annualAccrual);
            var sickAccrual = detailsService.GetNewEntitlementAccrual(sickLeave.Id, 2027);
            sickAccrual.CarryOver = 5m;
            details.EntitlementAccruals.Add(sickAccrual);
            details = detailsService.InsertItem(details);

            var registers = Service<IEmployeePayrollCategoryRegistersService>();
            var register = registers.GetNewItem();
            register.EmployeePayrollDetailsId = details.Id;
            register.PayrollCategoryId = annualLeave.Id;
            register.PayrollCategoryType = PayrollCategoryType.Entitlement;
            register.Year = 2027;
            ((ISAPIDecimalRegister)register.Registers.ElementAt(1)).AddActivity(7.6m);
            ((ISAPIDecimalRegister)register.Registers.ElementAt(2)).AddActivity(-2m);
            registers.InsertItem(register);

            Service<ICloseAPayrollYearService>().CloseAPayrollYear(2028);

            Assert.Equal(2028, settingsService.GetPayrollSettings().CurrentYear);
            var accruals = detailsService.GetEmployeePayrollDetailsByEmployee(700).EntitlementAccruals;
            Assert.Equal(15.6m, accruals.Single(a => a.PayrollYear == 2028).CarryOver);
            Assert.Equal(annualLeave.Id, accruals.Single(a => a.PayrollYear == 2028).EntitlementPayrollCategoryId);
            Assert.Equal(2, accruals.Count(a => a.PayrollYear == 2027));
        }
    }
}
