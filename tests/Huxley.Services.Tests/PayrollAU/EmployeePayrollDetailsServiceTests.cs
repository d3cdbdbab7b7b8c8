using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using Xunit;

namespace Huxley.Services.Tests.PayrollAU
{
    public class EmployeePayrollDetailsServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public EmployeePayrollDetailsServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void StandardPay_IsSaved_AndAFundItUsesIsTakenOff()
        {
            var funds = _file.Application.CreateService<ISuperannuationFundService>(_file.CompanyFile);
            var fund = funds.GetNewItem();
            fund.Description = "Industry Fund";
            fund = funds.InsertItem(fund);

            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Card>().InsertOnSubmit(new Card { RecordID = 901, Type = CardType.Employee, IsIndividual = true, Name = "Tui" });
                uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(new WagesPayrollCategory { RecordID = 77, Description = "Hourly 77", WageType = WagePayrollCategoryType.Hourly, PayRateMultiplier = 1m });
                uow.SubmitChanges();
            }
            var service = _file.Application.CreateService<IEmployeePayrollDetailsService>(_file.CompanyFile);
            var details = service.GetNewItem();
            details.EmployeeId = 901;
            details.SuperannuationFundId = fund.Id;
            var hourly = service.GetNewHourlyLine();
            hourly.HourlyWagesPayrollCategoryId = 77;
            hourly.Hours = 38m;
            details.StandardPay.Add(hourly);
            service.InsertItem(details);

            var read = service.GetEmployeePayrollDetailsByEmployee(901);
            var line = read.StandardPay.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Single();
            Assert.Equal(77, line.HourlyWagesPayrollCategoryId);
            Assert.Equal(38m, line.Hours);
            Assert.Equal(new[] { 901 }, service.GetEmployeesWithWagesDetailLine(service.GetNewBasicPayrollCategoryRefVO(77, PayrollCategoryType.Wages)));

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                var sapi = (ISAPIEmployeePayrollDetailsService)service;
                Assert.True(sapi.HasReferencedToSuperannuationFund(uow, fund.Id));
                sapi.RemoveSuperannuationFundReferenced(uow, fund.Id);
                uow.SubmitChanges();
            }
            Assert.Null(service.GetEmployeePayrollDetailsByEmployee(901).SuperannuationFundId);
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
                Assert.False(sapi.HasReferenceToPayrollCategory(uow, category + 1000));
            }
        }
    }
}
