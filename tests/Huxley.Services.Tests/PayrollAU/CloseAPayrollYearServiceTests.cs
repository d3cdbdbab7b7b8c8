/*
 * Drives the payroll year-end close from start to finish. It sets up two leave entitlements, gives
 * one employee opening carry-over on each, records leave activity against one of them, closes the
 * year and checks what moved forward. All services are created on the same company file, so each
 * later service sees what the earlier ones saved. The close must run only after the accruals and
 * the register are in place.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class CloseAPayrollYearServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CloseAPayrollYearServiceTests(TestPayrollCompanyFile file)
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
            var entitlements = Service<IEntitlementPayrollCategoryService>();
            // The set-up's annual leave carries over; a personal leave made on the settings' gross hours does not.
            var annualLeave = entitlements.GetItemById(entitlements.Category("Annual leave Full time hourly"));
            var sickLeave = entitlements.GetNewItem();
            sickLeave.Description = "Personal Leave";
            sickLeave = entitlements.InsertItem(sickLeave);

            var detailsService = Service<IEmployeePayrollDetailsService>();
            var employeeId = _file.NewEmployee("Moana");
            var details = detailsService.GetEmployeePayrollDetailsByEmployee(employeeId);
            var annualAccrual = detailsService.GetNewEntitlementAccrual(annualLeave.Id, 2027);
            annualAccrual.CarryOver = 10m;
            details.EntitlementAccruals.Add(annualAccrual);
            var sickAccrual = detailsService.GetNewEntitlementAccrual(sickLeave.Id, 2027);
            sickAccrual.CarryOver = 5m;
            details.EntitlementAccruals.Add(sickAccrual);
            // The returned details replace the local copy, so the Id the register uses below is
            // the stored one.
            details = detailsService.UpdateItem(details);

            var registers = Service<IEmployeePayrollCategoryRegistersService>();
            var register = registers.GetNewItem();
            register.EmployeePayrollDetailsId = details.Id;
            register.PayrollCategoryId = annualLeave.Id;
            register.PayrollCategoryType = PayrollCategoryType.Entitlement;
            register.Year = 2027;
            ((ISAPIDecimalRegister)register.Registers.ElementAt(1)).AddActivity(7.6m);
            ((ISAPIDecimalRegister)register.Registers.ElementAt(2)).AddActivity(-2m);
            // Expected roll-forward for annual leave: carry-over 10 plus the two activities 7.6
            // and -2 gives 15.6 for the next year.
            registers.InsertItem(register);

            Service<ICloseAPayrollYearService>().CloseAPayrollYear(2028);

            Assert.Equal(2028, settingsService.GetPayrollSettings().CurrentYear);
            var accruals = detailsService.GetEmployeePayrollDetailsByEmployee(employeeId).EntitlementAccruals;
            Assert.Equal(15.6m, accruals.Single(a => a.PayrollYear == 2028).CarryOver);
            Assert.Equal(annualLeave.Id, accruals.Single(a => a.PayrollYear == 2028).EntitlementPayrollCategoryId);
            // Closing adds accruals for the new year but leaves the old year's two accruals in
            // place. Only annual leave gets a new-year accrual; personal leave's carry-over of 5
            // is not brought forward.
            Assert.Equal(2, accruals.Count(a => a.PayrollYear == 2027));
        }
    }
}
