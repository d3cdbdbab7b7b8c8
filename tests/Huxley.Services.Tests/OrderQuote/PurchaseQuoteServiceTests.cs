/*
 * Tests the purchase quote lifecycle on a shared company file. A supplier and a quote with one
 * item line are saved, and an order is then made from the quote and saved. Deleting the quote must
 * clear the order's link to it and keep the order with its amount.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class PurchaseQuoteServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseQuoteServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InsertItem_SavesTheQuote_WhichBecomesAnOrderThatForgetsItWhenTheQuoteIsDeleted()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            // The supplier's buying and freight tax codes are both set to the tax code with id 1
            // before the supplier is saved.
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.CompanyName = "Paper Mill";
            var supplierId = cards.InsertItem(supplier).Id;
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = supplierId;
            quote.EventId = "PQ0001";
            quote.DateOccurred = new DateTime(2026, 4, 1);
            var line = quotes.GetNewItemLine();
            line.Description = "Paper";
            line.UnitCount = 3;
            line.UnitAmount.Value = 20m;
            line.Amount.Value = 60m;
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            quote.Lines.Add(line);

            var read = quotes.GetItemById(quotes.InsertItem(quote).Id);
            // The quote total of 60 is the line amount as set, 3 units at 20.
            Assert.Equal(60m, read.Amount.Value);
            Assert.Equal(3m, Assert.IsAssignableFrom<IPurchaseQuoteItemLine>(read.Lines.Single()).UnitCount);

            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            // GetPurchaseOrder builds an unsaved order from the read-back quote; the order gets
            // its own number and date before the insert.
            var order = orders.GetPurchaseOrder(read);
            order.EventId = "PO0101";
            order.DateOccurred = new DateTime(2026, 4, 2);
            var orderId = orders.InsertItem(order).Id;
            // OriginatingQuoteId is read through the ISAPIPurchaseOrder cast and must name the
            // quote.
            Assert.Equal(read.Id, ((ISAPIPurchaseOrder)orders.GetItemById(orderId)).OriginatingQuoteId);

            // After the quote is deleted, the order must remain with its 60 total, but its
            // OriginatingQuoteId must be null.
            quotes.DeleteItem(read.Id);
            Assert.Null(quotes.GetItemById(read.Id));
            var kept = (ISAPIPurchaseOrder)orders.GetItemById(orderId);
            Assert.Null(kept.OriginatingQuoteId);
            Assert.Equal(60m, kept.Amount.Value);
        }
    }
}
