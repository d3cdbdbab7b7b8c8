/*
 * Tests the receive-payment service against a shared test company file. Helpers build a sale
 * order, a taxed sale, a payment against a sale and a deposit against an order. The tests then
 * insert, reverse, reallocate or delete these payments and read back the paid-to-date totals and
 * journals they leave. xUnit's class fixture shares one TestCompanyFile across every test in the
 * class, so records and switches such as changeable transactions persist between tests. Each test
 * therefore uses its own customer and event ids. Service and Orders resolve a new service on every
 * access.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class ReceivePaymentEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ReceivePaymentEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IReceivePaymentEventService Service => _file.Application.CreateService<IReceivePaymentEventService>(_file.CompanyFile);

        private ISaleOrderService Orders => _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);

        /// <summary>
        /// Saves a one-line order for a single unit at the given amount, so the order total equals
        /// amount. The inserted order is returned so that tests can use its Id.
        /// </summary>
        private ISaleOrder NewOrder(string eventId, decimal amount, int customerId)
        {
            var order = Orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = eventId;
            order.CardId = customerId;
            var line = Orders.GetNewItemLine();
            line.Description = "Widgets";
            line.AccountId = Huxley.Services.Tests.OrderQuote.OrderTestData.IncomeAccount(_file);
            line.UnitCount = 1;
            line.UnitAmount.Value = amount;
            line.Amount.Value = amount;
            order.Lines.Add(line);
            return Orders.InsertItem(order);
        }

        private ISaleEvent NewSale(string eventId, int customerId)
        {
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.EventId = eventId;
            sale.CardId = customerId;
            sale.DateOccurred = new DateTime(2026, 3, 2);
            sale.AccountId = 11;
            var line = sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 100m;
            line.Description = "advice";
            sale.Lines.Add(line);
            var gst = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST");
            return sales.InsertItem(sales.SetTax(sale, 0, gst));
        }

        /// <summary>
        /// Builds, without saving, a payment whose header amount and single sale line carry the
        /// same amount, so the allocation equals the money received. The caller inserts it through
        /// either the plain service or the reallocation service.
        /// </summary>
        private IReceivePaymentEvent NewPayment(string eventId, int customerId, int saleEventId, decimal amount)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 3, 9);
            payment.CardId = customerId;
            payment.AccountId = 4;
            payment.Amount.Value = amount;
            var line = Service.GetNewSaleEventLine();
            line.SaleEventId = saleEventId;
            line.AccountId = 11;
            line.Amount.Value = amount;
            payment.Lines.Add(line);
            return payment;
        }

        /// <summary>
        /// Builds an unsaved deposit whose one line points at a sale order. The journal test
        /// expects it to debit account 11 and credit account 12 by the amount.
        /// </summary>
        private IReceivePaymentEvent NewDeposit(string eventId, int customerId, int saleOrderId, decimal amount)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 3, 5);
            payment.CardId = customerId;
            payment.AccountId = 11;
            payment.Amount.Value = amount;
            var line = Service.GetNewSaleOrderLine();
            line.SaleOrderId = saleOrderId;
            line.AccountId = 12;
            line.Amount.Value = amount;
            payment.Lines.Add(line);
            return payment;
        }

        /// <summary>The foreign sale order of OrderTestData, paid by two deposits of 50 euros.</summary>
        private (int OrderId, IReceivePaymentEvent Clearing) ForeignOrderPaidInTwo(string eventId, int customerId)
        {
            var (orderId, currencyId) = Huxley.Services.Tests.OrderQuote.OrderTestData.ForeignSaleOrder(_file, eventId, customerId);
            // Each deposit is 50 euros at rate 0.75, carried locally as 66.67 (50 / 0.75 = 66.666…
            // rounded). The foreign amount is set on both the header and the line, through casts
            // to the concrete types.
            IReceivePaymentEvent Deposit(string paymentId)
            {
                var deposit = (ReceivePaymentEvent)NewDeposit(paymentId, customerId, orderId, 66.67m);
                deposit.ForeignCurrencyId = currencyId;
                deposit.ForeignCurrencyCode = "EUR";
                deposit.CurrencyExchangeRate = 0.75m;
                deposit.AmountForeign = 50m;
                ((ReceivePaymentEventLineBase)deposit.Lines.Single()).AmountForeign = 50m;
                return Service.InsertItem(deposit);
            }
            // The first deposit leaves 50 euros owing on the order. The second clears it and is
            // returned as the clearing payment.
            Deposit(eventId + "-1");
            return (orderId, Deposit(eventId + "-2"));
        }


        [Fact]
        public void InsertItem_ReceivesADepositOnASaleOrder_WithItsJournal_AndPaysTheOrder()
        {
            var customer = _file.NewCustomer("Acme", 0m);
            var order = NewOrder("SO0101", 100m, customer);

            // A partial deposit of 40 against a 100 order, so the order's paid-to-date should be
            // 40 rather than the order total.
            var saved = Service.InsertItem(NewDeposit("RP0001", customer, order.Id, 40m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(order.Id, ((IReceivePaymentToSaleOrderLine)read.Lines.Single()).SaleOrderId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(40m, journal.JournalLines.Single(l => l.AccountId == 11 && !l.IsCredit).Amount.Value);
            Assert.Equal(40m, journal.JournalLines.Single(l => l.AccountId == 12 && l.IsCredit).Amount.Value);
            Assert.Equal(40m, Orders.GetItemById(order.Id).PaidToDate.Value);
        }

        [Fact]
        public void InsertItem_PaysTheSale_AndItsReversalTakesThePaymentBack()
        {
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var customer = _file.NewCustomer("Crane", 0m);
            var sale = NewSale("IVP001", customer);

            var saved = Service.InsertItem(NewPayment("RP0101", customer, sale.Id, 110m));

            Assert.Equal(110m, sales.GetItemById(sale.Id).PaidToDate.Value);
            Assert.Equal(saved.Id, Service.GetPaymentsBySaleEventId(sale.Id).Single().Id);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // The payment is expected to credit account 11 by the full 110.
            Assert.Equal(110m, journal.JournalLines.Single(l => l.AccountId == 11 && l.IsCredit).Amount.Value);

            // GetReversal gives an unsaved reversal with an empty event id, which must be filled
            // in before insert. Inserting it should bring the sale's paid-to-date back to zero.
            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            Assert.Equal(string.Empty, reversal.EventId);
            reversal.EventId = "RP0101R";
            Service.InsertItem(reversal);

            Assert.Equal(0m, sales.GetItemById(sale.Id).PaidToDate.Value);
        }

        [Fact]
        public void Reallocation_AppliesTheLineAndTheDiscountToTheSale_NumberedAsATransfer()
        {
            var customer = _file.NewCustomer("Fjord", 0m);
            var sale = NewSale("IVP003", customer);
            var reallocations = _file.Application.CreateService<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIReallocateReceivePaymentEventService>(_file.CompanyFile);
            // The reallocation starts with an empty event id, and the service numbers it as a
            // transfer: here the first, 000001.
            var reallocation = NewPayment(string.Empty, customer, sale.Id, 100m);

            // The 10 is a discount applied alongside the 100 line, so the sale ends up paid 100 +
            // 10 = 110.
            var saved = reallocations.InsertItem(reallocation, 10m, null);

            Assert.Equal("000001", saved.EventId);
            Assert.True(((VALNEVIK.Huxley.Services.API.Events.ISAPIReceivePaymentEvent)Service.GetItemById(saved.Id)).IsTransfer);
            Assert.Equal(110m, _file.Application.CreateService<ISaleEventService>(_file.CompanyFile).GetItemById(sale.Id).PaidToDate.Value);
        }

        [Fact]
        public void InsertItem_RefusesAPaymentOfAnotherCustomersSale()
        {
            var customer = _file.NewCustomer("Dune", 0m);
            var other = _file.NewCustomer("Echo", 0m);
            // The sale belongs to the other card, so a payment from this customer is refused with
            // the invalid-sale-id validation code.
            var sale = NewSale("IVP002", other);

            var refused = Assert.Throws<VALNEVIK.Huxley.API.HuxleyValidationException>(() => Service.InsertItem(NewPayment("RP0102", customer, sale.Id, 110m)));

            Assert.Contains(refused.ValidationResults, r => r.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.ReceivePaymentEventValidationInvalidSaleId);
        }

        [Fact]
        public void DeleteItem_TakesTheDepositOffTheOrder()
        {
            var customer = _file.NewCustomer("Bolt", 0m);
            var order = NewOrder("SO0102", 80m, customer);
            var saved = Service.InsertItem(NewDeposit("RP0002", customer, order.Id, 30m));
            // Switched on in the shared fixture just before the delete; it stays on for the later
            // tests of this class.
            _file.SetChangeableTransactions(true);

            Service.DeleteItem(saved.Id);

            Assert.Null(Service.GetItemById(saved.Id));
            // Deleting the only deposit, of 30, should take the order's paid-to-date back to 0.
            Assert.Equal(0m, Orders.GetItemById(order.Id).PaidToDate.Value);
        }

        [Fact]
        public void InsertItem_OfTwoForeignDepositsThatPayAnOrder_PaysTheOrdersLocalTotal()
        {
            var customer = _file.NewCustomer("Gale", 0m);

            var orderId = ForeignOrderPaidInTwo("SO0103", customer).OrderId;

            // The two deposits carry 66.67 each, 133.34 in all. The order should still show
            // 133.33, its own local total for 100 euros at 0.75.
            Assert.Equal(133.33m, Orders.GetItemById(orderId).PaidToDate.Value);
        }

        [Fact]
        public void DeleteItem_OfTheDepositThatClearedAForeignOrder_LeavesTheOrderPaidWhatTheOtherDepositAllocated()
        {
            var customer = _file.NewCustomer("Haze", 0m);
            var (orderId, clearing) = ForeignOrderPaidInTwo("SO0104", customer);
            _file.SetChangeableTransactions(true);

            // Removing the clearing deposit should leave exactly what the first one allocated:
            // 66.67 locally and 50 euros.
            Service.DeleteItem(clearing.Id);

            var read = Orders.GetItemById(orderId);
            Assert.Equal((66.67m, 50m), (read.PaidToDate.Value, read.PaidToDateForeign.GetValueOrDefault()));
        }
    }
}
