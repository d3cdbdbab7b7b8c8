using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace Huxley.Services.Tests.PayrollAU
{
    /// <summary>What the pay tests need in a company file: the payroll year, the accounts pays come from, employees.</summary>
    internal static class PayrollTestData
    {
        /// <summary>The payroll year 2027, pays made from the payroll bank account (the file links tax withheld and pay liabilities).</summary>
        public static void PreparePayroll(this TestCompanyFile file)
        {
            var settings = file.Service<IPayrollSettingsService>();
            if (settings.GetPayrollSettings() == null)
            {
                var item = settings.GetNewItem();
                item.CurrentYear = 2027;
                settings.InsertItem(item);
            }
            foreach (var type in new[] { DefaultAccountSettingType.Cash, DefaultAccountSettingType.ElectronicPayment, DefaultAccountSettingType.ElectronicPaymentAlternate })
            {
                file.Link(type, file.Bank());
            }
        }

        /// <summary>An employee card (written straight to the file: cards are not what these tests are about) and its payroll details.</summary>
        public static int NewEmployee(this TestCompanyFile file, string lastName, int? superannuationFundId = null)
        {
            var employee = new Card { Type = CardType.Employee, IsIndividual = true, Name = lastName };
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

        /// <summary>The postable account of the name (made the first time it is asked for).</summary>
        public static int Account(this TestCompanyFile file, string name, AccountType type, SubAccountType? subType = null)
        {
            using (var uow = (HuxleyDataContext)file.CompanyFile.GetNewUnitOfWork())
            {
                var account = uow.GetTable<Account>().FirstOrDefault(a => a.AccountName == name && !a.IsHeader);
                if (account == null)
                {
                    account = new Account { Identifier = Guid.NewGuid().ToString("N").Substring(0, 8), AccountName = name, AccountType = type };
                    if (subType.HasValue)
                    {
                        account.SubType = subType.Value;
                    }
                    uow.GetTable<Account>().InsertOnSubmit(account);
                    uow.SubmitChanges();
                    uow.GetTable<AccountBalance>().InsertOnSubmit(new AccountBalance { AccountId = account.Id });
                    uow.SubmitChanges();
                }
                return account.Id;
            }
        }

        public static int Bank(this TestCompanyFile file) => file.Account("Payroll Cheque Account", AccountType.Banking, SubAccountType.Bank);

        /// <summary>The bank account that pay liabilities are paid electronically from.</summary>
        public static int ElectronicClearing(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PayLiabilitiesBankFromAccount).AccountId.Value;

        public static int WagesExpense(this TestCompanyFile file) => file.Account("Wages Expense", AccountType.Expense);

        /// <summary>The PAYG withholding payable account the file links.</summary>
        public static int WithholdingPayable(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PaygWithholdlingPayableAccount).AccountId.Value;

        /// <summary>The hourly wages category "Base Hourly" (made the first time it is asked for).</summary>
        public static int HourlyWages(this TestCompanyFile file)
        {
            using (var uow = (HuxleyDataContext)file.CompanyFile.GetNewUnitOfWork())
            {
                var wages = uow.GetTable<WagesPayrollCategory>().FirstOrDefault(w => w.Description == "Base Hourly");
                if (wages == null)
                {
                    wages = new WagesPayrollCategory { Description = "Base Hourly", WageType = WagePayrollCategoryType.HourlyWage };
                    uow.GetTable<WagesPayrollCategory>().InsertOnSubmit(wages);
                    uow.SubmitChanges();
                }
                return wages.Id;
            }
        }

        /// <summary>A pay of 38 hours' base hourly wages with the tax withheld (category 502), from the payroll bank account.</summary>
        public static IEmployeePaymentEvent NewPay(this TestCompanyFile file, int employeeId, decimal wages, decimal tax)
        {
            var pays = file.Service<IEmployeePaymentEventService>();
            var pay = pays.GetNewItem();
            pay.CardId = employeeId;
            pay.AccountId = file.Bank();
            pay.DateOccurred = new DateTime(2026, 7, 10);
            pay.PayPeriodStart = new DateTime(2026, 7, 4);
            pay.PayPeriodEnd = new DateTime(2026, 7, 10);
            var hourly = pays.GetNewHourlyWagesLine();
            hourly.HourlyWagesPayrollCategoryId = file.HourlyWages();
            hourly.AccountId = file.WagesExpense();
            hourly.Hours = 38m;
            hourly.Amount.Value = wages;
            pay.Lines.Add(hourly);
            var taxLine = pays.GetNewTaxLine();
            taxLine.TaxPayrollCategoryId = 502;
            taxLine.AccountId = file.WithholdingPayable();
            taxLine.Amount.Value = tax;
            pay.Lines.Add(taxLine);
            return pay;
        }
    }
}
