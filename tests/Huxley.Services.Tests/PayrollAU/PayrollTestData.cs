using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace Huxley.Services.Tests.PayrollAU
{
    /// <summary>What the pay tests need in a company file: the payroll year, the accounts pays come from, employees.</summary>
    internal static class PayrollTestData
    {
        public static T Service<T>(this TestCompanyFile file) where T : class
        {
            return file.Application.CreateService<T>(file.CompanyFile);
        }

        /// <summary>The payroll year 2027, pays made from account 11 (10 in cash), tax withheld payable to account 13.</summary>
        public static void PreparePayroll(this TestCompanyFile file)
        {
            var settings = file.Service<IPayrollSettingsService>();
            if (settings.GetPayrollSettings() == null)
            {
                var item = settings.GetNewItem();
                item.CurrentYear = 2027;
                settings.InsertItem(item);
            }
            using (var uow = (HuxleyDataContext)file.CompanyFile.GetNewUnitOfWork())
            {
                foreach (var type in new[] { DefaultAccountSettingType.Cash, DefaultAccountSettingType.ElectronicPayment, DefaultAccountSettingType.ElectronicPaymentAlternate, DefaultAccountSettingType.PaygWithholdlingPayableAccount })
                {
                    if (!uow.GetTable<DefaultAccountSetting>().Any(d => d.SettingType == type))
                    {
                        uow.GetTable<DefaultAccountSetting>().InsertOnSubmit(new DefaultAccountSetting { SettingType = type, AccountId = type == DefaultAccountSettingType.Cash ? 10 : type == DefaultAccountSettingType.PaygWithholdlingPayableAccount ? 13 : 11 });
                    }
                }
                uow.SubmitChanges();
            }
        }

        /// <summary>An employee card (written straight to the file: cards are not what these tests are about) and its payroll details.</summary>
        public static int NewEmployee(this TestCompanyFile file, string lastName, int? superannuationFundId = null)
        {
            var employee = new Card { Type = CardType.PayrollEmployee, IsIndividual = true, Name = lastName };
            using (var uow = (HuxleyDataContext)file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<Card>().InsertOnSubmit(employee);
                uow.SubmitChanges();
            }
            var details = file.Service<IEmployeePayrollDetailsService>();
            var payroll = details.GetNewItem();
            payroll.EmployeeId = employee.Id;
            payroll.SuperannuationFundId = superannuationFundId;
            details.InsertItem(payroll);
            return employee.Id;
        }

        /// <summary>A pay of 38 hours' wages (category 501, account 12) with the tax withheld (category 502, account 13), from account 11.</summary>
        public static IEmployeePaymentEvent NewPay(this TestCompanyFile file, int employeeId, decimal wages, decimal tax)
        {
            var pays = file.Service<IEmployeePaymentEventService>();
            var pay = pays.GetNewItem();
            pay.CardId = employeeId;
            pay.AccountId = 11;
            pay.DateOccurred = new DateTime(2026, 7, 10);
            pay.PayPeriodStart = new DateTime(2026, 7, 4);
            pay.PayPeriodEnd = new DateTime(2026, 7, 10);
            var hourly = pays.GetNewHourlyWagesLine();
            hourly.WagesPayrollCategoryId = 501;
            hourly.AccountId = 12;
            hourly.Hours = 38m;
            hourly.Amount.Value = wages;
            pay.Lines.Add(hourly);
            var taxLine = pays.GetNewTaxLine();
            taxLine.TaxPayrollCategoryId = 502;
            taxLine.AccountId = 13;
            taxLine.Amount.Value = tax;
            pay.Lines.Add(taxLine);
            return pay;
        }
    }
}
