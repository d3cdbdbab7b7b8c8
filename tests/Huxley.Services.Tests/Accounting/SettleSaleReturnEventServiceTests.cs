using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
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

        /// <summary>
        /// The shared file needs a distinct identifier for each customer.
        /// </summary>
        private int Customer(string name, string identifier)
        {
            var cards = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            customer.CompanyName = name;
            customer.Identifier = identifier;
            return cards.InsertItem(customer).Id;
        }

        /// <summary>
        /// A negative amount produces a customer credit rather than an invoice.
        /// </summary>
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
            // The -25 sale is the customer's credit.
            var credit = NewSale("SSC001", -25m, customerId);
            // The settlement is started from the credit it applies.
            var settlement = Service.GetNewItem(credit);
            settlement.DateOccurred = new DateTime(2026, 3, 4);
            settlement.AccountId = 11;
            settlement.Amount.Value = 25m;
            var line = Service.GetNewSaleEventLine();
            // The line applies 25 of the credit to the 90 invoice, through receivables account 11.
            line.SaleEventId = invoice.Id;
            line.AccountId = 11;
            line.Amount.Value = 25m;
            settlement.Lines.Add(line);

            var saved = Service.InsertItem(settlement);

            Assert.Equal(invoice.Id, Service.GetItemById(saved.Id).Lines.OfType<ISettleSaleReturnToSaleEventLine>().Single().SaleEventId);
            // The invoice has 25 of its 90 paid. The credit's PaidToDate takes its sign, so -25
            // means the credit is fully used.
            Assert.Equal(25m, Sales.GetItemById(invoice.Id).PaidToDate.Value);
            Assert.Equal(-25m, Sales.GetItemById(credit.Id).PaidToDate.Value);
        }
    }
}
