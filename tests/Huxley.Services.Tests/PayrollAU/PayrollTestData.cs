using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace Huxley.Services.Tests.PayrollAU
{
    /// <summary>What the pay tests need in a company file: the payroll year, the accounts pays come from, employees.</summary>
    internal static class PayrollTestData
    {
        /// <summary>Pays made from the payroll bank account (the file links tax withheld and pay liabilities).</summary>
        public static void PreparePayroll(this TestCompanyFile file)
        {
            foreach (var type in new[] { DefaultAccountSettingType.Cash, DefaultAccountSettingType.ElectronicPayment, DefaultAccountSettingType.ElectronicPaymentAlternate })
            {
                file.Link(type, file.Bank());
            }
        }

        /// <summary>An employee card (paid in cash), made by the card service.</summary>
        public static int NewEmployeeCard(this TestCompanyFile file, string lastName)
        {
            var cards = file.Service<ICardService>();
            var card = cards.GetNewEmployee();
            card.IsIndividual = true;
            card.Name = lastName;
            card.PaymentMethod = PayMethod.Cash;
            return cards.InsertItem(card).Id;
        }

        /// <summary>An employee card and the payroll details the payroll details service makes for it (with base hourly wages on
        /// its standard pay, for an hourly employee).</summary>
        public static int NewEmployee(this TestCompanyFile file, string lastName, int? superannuationFundId = null, bool hourly = false)
        {
            var employeeId = file.NewEmployeeCard(lastName);
            var details = file.Service<IEmployeePayrollDetailsService>();
            var payroll = details.GetNewItem();
            payroll.EmployeeId = employeeId;
            payroll.SuperannuationFundId = superannuationFundId;
            if (hourly)
            {
                var line = details.GetNewHourlyLine();
                line.HourlyWagesPayrollCategoryId = file.HourlyWages();
                payroll.StandardPay.Add(line);
            }
            details.InsertItem(payroll);
            return employeeId;
        }

        /// <summary>The postable account of the name (made by the account service the first time it is asked for, numbered after the
        /// last account of its type and with that account's tax code).</summary>
        public static int Account(this TestCompanyFile file, string name, AccountType type, SubAccountType? subType = null)
        {
            var accounts = file.Service<IAccountService>();
            var account = accounts.GetDetailAccounts().FirstOrDefault(a => a.AccountName == name);
            if (account == null)
            {
                var last = accounts.GetAccountsByAccountType(type).OrderBy(a => a.Identifier).Last();
                account = accounts.GetNewItem();
                account.Identifier = type.ToString("d") + "-" + (int.Parse(last.Identifier.Substring(2)) + 10);
                account.AccountName = name;
                account.AccountType = type;
                account.TaxCodeId = last.TaxCodeId;
                if (subType.HasValue)
                {
                    account.SubType = subType.Value;
                }
                account = accounts.InsertItem(account);
            }
            return account.Id;
        }

        public static int Bank(this TestCompanyFile file) => file.Account("Payroll Cheque Account", AccountType.Banking, SubAccountType.Bank);

        /// <summary>The bank account that pay liabilities are paid electronically from.</summary>
        public static int ElectronicClearing(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PayLiabilitiesBankFromAccount).AccountId.Value;

        public static int WagesExpense(this TestCompanyFile file) => file.Account("Wages Expense", AccountType.Expense);

        /// <summary>The PAYG withholding payable account the file links.</summary>
        public static int WithholdingPayable(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PaygWithholdlingPayableAccount).AccountId.Value;

        /// <summary>The hourly wages category "Base Hourly" that the payroll set-up makes (the settings' default).</summary>
        public static int HourlyWages(this TestCompanyFile file) =>
            file.Service<IPayrollSettingsService>().GetPayrollSettings().DefaultHourlyWagesPayrollCategoryId;

        /// <summary>The id of the payroll category of the description (one the payroll set-up makes) among the service's.</summary>
        public static int Category<T>(this VALNEVIK.Huxley.API.Services.Core.IBusinessObjectService<T> service, string description)
            where T : class, IPayrollCategoryBase =>
            service.GetAllItems().Single(c => c.Description == description).Id;

        /// <summary>A pay of 38 hours' base hourly wages with the PAYG tax withheld, from the payroll bank account.</summary>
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
            taxLine.TaxPayrollCategoryId = file.Service<ITaxPayrollCategoryService>().Category("PAYG Withholding");
            taxLine.AccountId = file.WithholdingPayable();
            taxLine.Amount.Value = tax;
            pay.Lines.Add(taxLine);
            return pay;
        }
    }
}
