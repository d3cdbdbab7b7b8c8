/*
 * Checks saving and reading employee payroll details and the category registers tied to them.
 * Standard pay lines, the pay rate and leave carry-over must survive insert or update. A
 * superannuation fund reference can be found and removed through the inner service interface.
 * Registers are found by employee details and year, and report whether they use a category. Units
 * of work come from the company file, and the fund-reference methods act within the unit of work
 * they are given.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class EmployeePayrollDetailsServiceTests : IClassFixture<TestPayrollCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public EmployeePayrollDetailsServiceTests(TestPayrollCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void StandardPay_IsSaved_AndAFundItUsesIsTakenOff()
        {
            var funds = _file.Application.CreateService<ISuperannuationFundService>(_file.CompanyFile);
            var fund = funds.GetNewItem();
            fund.Description = "Industry Fund";
            // The fund must be saved first so its id can be set on the details below.
            fund = funds.InsertItem(fund);

            var employeeId = _file.NewEmployeeCard("Tui");
            var overtime = _file.Service<IWagesPayrollCategoryService>().Category("Overtime (1.5x)");
            var service = _file.Application.CreateService<IEmployeePayrollDetailsService>(_file.CompanyFile);
            var details = service.GetNewItem();
            details.EmployeeId = employeeId;
            details.SuperannuationFundId = fund.Id;
            var hourly = service.GetNewHourlyLine();
            hourly.HourlyWagesPayrollCategoryId = overtime;
            hourly.Hours = 38m;
            details.StandardPay.Add(hourly);
            service.InsertItem(details);

            var read = service.GetEmployeePayrollDetailsByEmployee(employeeId);
            var line = read.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Single(l => l.HourlyWagesPayrollCategoryId == overtime);
            Assert.Equal(38m, line.Hours);
            // The array must hold this employee alone, so no other employee in the shared company
            // file may have a standard pay line on the overtime category.
            Assert.Equal(new[] { employeeId }, service.GetEmployeesWithWagesDetailLine(service.GetNewBasicPayrollCategoryRefVO(overtime, PayrollCategoryType.Wages)));

            // The removal goes through this unit of work, and SubmitChanges is called before
            // disposal so the later read sees the fund id cleared.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                var sapi = (ISAPIEmployeePayrollDetailsService)service;
                Assert.True(sapi.HasReferencedToSuperannuationFund(uow, fund.Id));
                sapi.RemoveSuperannuationFundReferenced(uow, fund.Id);
                uow.SubmitChanges();
            }
            Assert.Null(service.GetEmployeePayrollDetailsByEmployee(employeeId).SuperannuationFundId);
        }

        [Fact]
        public void Update_SavesTheChangedPayRate_StandardPayHours_AndLeaveCarryOver()
        {
            var service = _file.Service<IEmployeePayrollDetailsService>();
            var employeeId = _file.NewEmployee("Ngata");
            // These details already exist for an employee made by NewEmployee, so they are fetched
            // and extended rather than built new as in the first test.
            var details = service.GetEmployeePayrollDetailsByEmployee(employeeId);
            var hourly = service.GetNewHourlyLine();
            hourly.HourlyWagesPayrollCategoryId = _file.HourlyWages();
            hourly.Hours = 38m;
            details.StandardPay.Add(hourly);
            details.EntitlementAccruals.Add(service.GetNewEntitlementAccrual(_file.Service<IEntitlementPayrollCategoryService>().Category("Annual leave Full time hourly"), TestPayrollCompanyFile.PayrollYear));
            // The lines are stored first, and the later update must change them in place. The
            // reads after it use Single, which fails on duplicates.
            service.UpdateItem(details);

            details = service.GetEmployeePayrollDetailsByEmployee(employeeId);
            details.HourlyRate = 32.50m;
            details.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Single(l => l.HourlyWagesPayrollCategoryId == _file.HourlyWages()).Hours = 40m;
            details.EntitlementAccruals.Single().CarryOver = 10m;
            service.UpdateItem(details);

            var read = service.GetEmployeePayrollDetailsByEmployee(employeeId);
            Assert.Equal(32.50m, read.HourlyRate);
            Assert.Equal(40m, read.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Single(l => l.HourlyWagesPayrollCategoryId == _file.HourlyWages()).Hours);
            Assert.Equal(10m, read.EntitlementAccruals.Single().CarryOver);
        }

        [Fact]
        public void PayrollCategoryRegisters_KeepAMonthlyActivity_AndNameTheirCategory()
        {
            var registers = _file.Application.CreateService<IEmployeePayrollCategoryRegistersService>(_file.CompanyFile);
            var sapi = (ISAPIEmployeePayrollCategoryRegistersService)registers;
            var details = _file.Application.CreateService<IEmployeePayrollDetailsService>(_file.CompanyFile).GetEmployeePayrollDetailsByEmployee(_file.NewEmployee("Okafor")).Id;
            var category = _file.HourlyWages();
            var register = registers.GetNewItem();
            register.EmployeePayrollDetailsId = details;
            register.PayrollCategoryId = category;
            register.PayrollCategoryType = PayrollCategoryType.Wages;
            register.Year = 2027;
            ((ISAPIDecimalRegister)register.Registers.ElementAt(2)).AddActivity(1250.50m);
            registers.InsertItem(register);

            Assert.Equal(1250.50m, sapi.GetRegistersByEmployeePayrollDetailsAndYear(details, 2027).Single().Registers.Sum(r => r.Value.Value));
            Assert.Empty(sapi.GetRegistersByEmployeePayrollDetailsAndYear(details, 2026));
            using (var uow = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.True(sapi.HasReferenceToPayrollCategory(uow, category));
                // An id 1000 above the category is taken as one that no register uses, so the
                // check must be false.
                Assert.False(sapi.HasReferenceToPayrollCategory(uow, category + 1000));
            }
        }
    }
}
