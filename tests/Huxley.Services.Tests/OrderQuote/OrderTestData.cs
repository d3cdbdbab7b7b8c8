using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace Huxley.Services.Tests.OrderQuote
{
    /// <summary>
    /// Records of the company file that order and quote lines need to be valid.
    /// </summary>
    public static class OrderTestData
    {
        /// <summary>The first income account of the accounts list that takes postings (not a header).</summary>
        public static int IncomeAccount(this TestCompanyFile file)
        {
            return file.Application.CreateService<IAccountService>(file.CompanyFile).GetAllItems()
                .First(a => a.AccountType == AccountType.Income && !a.IsHeader).Id;
        }

        /// <summary>The freight linked account (the file's income account) that freight lines must use.</summary>
        public static int FreightAccount(this TestCompanyFile file) =>
            file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Freight).AccountId.Value;
   
        /// <summary>A sale order of 100 euros at 0.75 euros a dollar (133.33 dollars); the euro is added on first use.</summary>
        public static (int OrderId, int CurrencyId) ForeignSaleOrder(this TestCompanyFile file, string eventId, int customerId)
        {
            var currencies = file.Application.CreateService<ICurrencyService>(file.CompanyFile);
            var currencyId = currencies.GetCurrencyByCode("EUR")?.Id ?? currencies.InsertItem(new Currency { Code = "EUR", Name = "Euro", CurrencySymbol = "€", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 0.75m, RetrievedExchangeRate = 0.75m }).Id;
            var orders = file.Application.CreateService<ISaleOrderService>(file.CompanyFile);
            var order = (SaleOrder)orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = eventId;
            order.CardId = customerId;
            order.ForeignCurrencyId = currencyId;
            order.CurrencyExchangeRate = 0.75m;
            var orderLine = orders.GetNewItemLine();
            orderLine.Description = "Widgets";
            orderLine.AccountId = file.IncomeAccount();
            orderLine.UnitCount = 1;
            orderLine.UnitAmount.Value = 133.33m;
            orderLine.Amount.Value = 133.33m;
            ((SaleOrderFinancialLine)orderLine).AmountForeign = 100m;
            order.Lines.Add(orderLine);
            return (orders.InsertItem(order).Id, currencyId);
        }
    }
}
