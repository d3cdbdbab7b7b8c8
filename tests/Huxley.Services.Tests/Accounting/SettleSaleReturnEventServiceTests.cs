/*
 * Tests applying a customer's credit, a negative sale, to an open invoice or sale order through
 * the settle-sale-return service. Customer registers a card with both tax codes set to 1 and
 * returns its id. NewSale saves a one-line sale, where a negative amount makes a credit. Each
 * settlement is created from its credit with GetNewItem(credit) and carries lines naming the
 * invoice or order it pays. All tests share one TestCompanyFile, so records and the
 * changeable-transactions switch carry across tests.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class SettleSaleReturnEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SettleSaleReturnEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ISettleSaleReturnEventService Service => _file.Application.CreateService<ISettleSaleReturnEventService>(_file.CompanyFile);

        private ISaleEventService Sales => _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);

        private int Customer(string name, string identifier)
        {
            var cards = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            customer.CompanyName = name;
            customer.Identifier = identifier;
            return cards.InsertItem(customer).Id;
        }

        private ISaleEvent NewSale(string eventId, decimal amount, int customerId)
        {
            var sale = Sales.GetNewItem();
            sale.EventId = eventId;
            sale.DateOccurred = new DateTime(2026, 3, 2);
            sale.AccountId = 11;
            sale.CardId = customerId;
            var line = Sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "advice";
            sale.Lines.Add(line);
            return Sales.InsertItem(sale);
        }

        [Fact]
        public void InsertItem_AppliesTheCustomersCreditToAnInvoice_BothAllocated()
        {
            var customerId = Customer("Returning Customer", "CUS-SSR");
            var invoice = NewSale("SSI001", 90m, customerId);
            // A credit of -25 for the same customer. Settling it against the 90 invoice should
            // mark the invoice paid 25 and the credit paid -25, so both sides record the
            // allocation.
            var credit = NewSale("SSC001", -25m, customerId);
            var settlement = Service.GetNewItem(credit);
            settlement.DateOccurred = new DateTime(2026, 3, 4);
            settlement.AccountId = 11;
            // The header amount and the single line amount match, at 25 each.
            settlement.Amount.Value = 25m;
            var line = Service.GetNewSaleEventLine();
            line.SaleEventId = invoice.Id;
            line.AccountId = 11;
            line.Amount.Value = 25m;
            settlement.Lines.Add(line);

            var saved = Service.InsertItem(settlement);

            Assert.Equal(invoice.Id, Service.GetItemById(saved.Id).Lines.OfType<ISettleSaleReturnToSaleEventLine>().Single().SaleEventId);
            Assert.Equal(25m, Sales.GetItemById(invoice.Id).PaidToDate.Value);
            Assert.Equal(-25m, Sales.GetItemById(credit.Id).PaidToDate.Value);
        }

        [Fact]
        public void DeleteItem_OfTheCreditThatClearedAForeignOrder_LeavesTheOrderPaidWhatTheOtherCreditAllocated()
        {
            var customerId = Customer("Foreign Customer", "CUS-SSR-EUR");
            // 100 euros at 0.75 euros a dollar: 133.33 dollars, paid by two credits of 50 euros.
            var (orderId, currencyId) = Huxley.Services.Tests.OrderQuote.OrderTestData.ForeignSaleOrder(_file, "SO-SSR1", customerId);
            // Saves a credit of -50 euros (-66.67 locally at 0.75) and settles its full 50 euros
            // against the foreign order. The header and line carry both local and foreign amounts,
            // and TransactionEventId ties the settlement to its credit.
            ISettleSaleReturnEvent SettleFiftyEuros(string creditId)
            {
                var credit = (SaleEvent)Sales.GetNewItem();
                credit.EventId = creditId;
                credit.DateOccurred = new DateTime(2026, 3, 2);
                credit.AccountId = 11;
                credit.CardId = customerId;
                credit.ForeignCurrencyId = currencyId;
                credit.ForeignCurrencyCode = "EUR";
                credit.CurrencyExchangeRate = 0.75m;
                var creditLine = Sales.GetNewLine();
                creditLine.AccountId = 12;
                creditLine.Amount.Value = -66.67m;
                ((SaleEventFinancialLine)creditLine).AmountForeign = -50m;
                creditLine.Description = "returned widgets";
                credit.Lines.Add(creditLine);
                credit = (SaleEvent)Sales.InsertItem(credit);
                var settlement = (SettleSaleReturnEvent)Service.GetNewItem(credit);
                settlement.DateOccurred = new DateTime(2026, 3, 4);
                settlement.AccountId = 11;
                settlement.CardId = customerId;
                settlement.TransactionEventId = credit.Id;
                settlement.ForeignCurrencyId = currencyId;
                settlement.ForeignCurrencyCode = "EUR";
                settlement.CurrencyExchangeRate = 0.75m;
                settlement.Amount.Value = 66.67m;
                settlement.AmountForeign = 50m;
                var line = (SettleSaleReturnToSaleOrderLine)Service.GetNewSaleOrderLine();
                line.SaleOrderId = orderId;
                line.AccountId = 11;
                line.Amount.Value = 66.67m;
                line.AmountForeign = 50m;
                settlement.Lines.Add(line);
                return Service.InsertItem(settlement);
            }
            // The first settlement leaves 50 euros owing on the order; the second clears it.
            SettleFiftyEuros("SSC-EUR1");
            var clearing = SettleFiftyEuros("SSC-EUR2");
            // Switched on before the delete, and it stays on in the shared fixture afterwards.
            _file.SetChangeableTransactions(true);

            // Deleting the clearing settlement should leave the order paid 66.67 and 50 euros,
            // which is the first credit's allocation.
            Service.DeleteItem(clearing.Id);

            var read = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile).GetItemById(orderId);
            Assert.Equal((66.67m, 50m), (read.PaidToDate.Value, read.PaidToDateForeign.GetValueOrDefault()));
        }
    }
}
