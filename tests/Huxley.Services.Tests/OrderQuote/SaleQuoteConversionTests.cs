/*
 * Tests turning sale quotes into other records. One test stores a quote directly and checks the
 * unsaved order that GetSaleOrder makes from it. The other invoices a quote through the services
 * and checks the quote's status before and after the invoice is deleted.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class SaleQuoteConversionTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleQuoteConversionTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void GetSaleOrder_MakesAnOrderFromTheQuoteThatRemembersIt()
        {
            int quoteId;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The quote and its lines are inserted through the data context: an item line of 6
                // at 40 making 240, and a freight line of 20 with LineOrder 1.
                var quote = new SaleQuote { CardId = 5, EventId = "Q0001", DateOccurred = new DateTime(2026, 2, 1) };
                quote.LineItems.Add(new SaleQuoteItemLine { Description = "Chairs", UnitCount = 6, UnitPrice = 40m, LineAmount = 240m });
                quote.LineItems.Add(new SaleQuoteFreightLine { Description = "Delivery", LineAmount = 20m, LineOrder = 1 });
                uow.GetTable<SaleQuote>().InsertOnSubmit(quote);
                uow.SubmitChanges();
                quoteId = quote.Id;
            }
            var saved = _file.Application.CreateService<ISaleQuoteService>(_file.CompanyFile).GetItemById(quoteId);

            // GetSaleOrder only builds the order; it is not inserted.
            var order = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile).GetSaleOrder(saved);

            Assert.Equal(quoteId, ((ISaleOrder)order).OriginatingQuoteId);
            Assert.Equal(5, order.CardId);
            // The lines must keep the quote's order with the item line first, and the total of 260
            // is the 240 item line plus 20 freight; EventId is left null.
            Assert.Equal(new[] { "Chairs", "Delivery" }, order.Lines.Select(l => ((IOrderVoucherLineBase)l).Description));
            Assert.IsAssignableFrom<ISaleOrderItemLine>(order.Lines[0]);
            Assert.Equal(260m, order.Amount.Value);
            Assert.Null(order.EventId);
        }

        [Fact]
        public void AnInvoiceMadeFromTheQuote_MarksItInvoiced_AndItsDeleteGivesTheQuoteItsStatusBack()
        {
            var quotes = _file.Application.CreateService<ISaleQuoteService>(_file.CompanyFile);
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.DateOccurred = new DateTime(2026, 2, 1);
            quote.EventId = "Q0002";
            quote.CardId = _file.NewCustomer("CUS-Q2");
            var line = quotes.GetNewLine();
            line.AccountId = _file.IncomeAccount();
            line.Amount.Value = 75m;
            quote.Lines.Add(line);
            quote = quotes.InsertItem(quote);

            // The invoice is built from the quote as read back; account id 11 is set directly.
            var sale = sales.GetSaleEvent(quotes.GetItemById(quote.Id));
            sale.EventId = "IV0002";
            sale.DateOccurred = new DateTime(2026, 8, 8);
            sale.AccountId = 11;
            sale = sales.InsertItem(sale);

            // The invoice must link back to the quote, and the quote must be marked Invoiced.
            Assert.Equal(quote.Id, sales.GetItemById(sale.Id).SourceSaleQuoteId);
            Assert.Equal(SaleQuoteStatus.Invoiced, quotes.GetItemById(quote.Id).Status);

            // Changeable transactions allow the invoice to be deleted, after which the quote must
            // be Open again.
            _file.SetChangeableTransactions(true);
            sales.DeleteItem(sale.Id);

            Assert.Equal(SaleQuoteStatus.Open, quotes.GetItemById(quote.Id).Status);
        }
    }
}
