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

        private ISaleOrder NewOrder(string eventId, decimal amount)
        {
            var order = Orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = eventId;
            var line = Orders.GetNewItemLine();
            line.Description = "Widgets";
            line.UnitCount = 1;
            line.UnitAmount.Value = amount;
            line.Amount.Value = amount;
            order.Lines.Add(line);
            return Orders.InsertItem(order);
        }

        private ISaleEvent NewSale(string eventId)
        {
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.EventId = eventId;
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

        private IReceivePaymentEvent NewPayment(string eventId, int saleEventId, decimal amount)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 3, 9);
            payment.AccountId = 13;
            payment.Amount.Value = amount;
            var line = Service.GetNewSaleEventLine();
            line.SaleEventId = saleEventId;
            line.AccountId = 11;
            line.Amount.Value = amount;
            payment.Lines.Add(line);
            return payment;
        }

        private IReceivePaymentEvent NewDeposit(string eventId, int saleOrderId, decimal amount)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 3, 5);
            payment.AccountId = 11;
            payment.Amount.Value = amount;
            var line = Service.GetNewSaleOrderLine();
            line.SaleOrderId = saleOrderId;
            line.AccountId = 12;
            line.Amount.Value = amount;
            payment.Lines.Add(line);
            return payment;
        }

        private void AllowChangingTransactions()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<CompanyPreferences>().First().ChangeableTransactions = true;
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void InsertItem_ReceivesADepositOnASaleOrder_WithItsJournal_AndPaysTheOrder()
        {
            var order = NewOrder("SO0101", 100m);

            var saved = Service.InsertItem(NewDeposit("RP0001", order.Id, 40m));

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
            var sale = NewSale("IVP001");

            var saved = Service.InsertItem(NewPayment("RP0101", sale.Id, 110m));

            Assert.Equal(110m, sales.GetItemById(sale.Id).PaidToDate.Value);
            Assert.Equal(saved.Id, Service.GetPaymentsBySaleEventId(sale.Id).Single().Id);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(110m, journal.JournalLines.Single(l => l.AccountId == 11 && l.IsCredit).Amount.Value);

            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            Assert.Equal(string.Empty, reversal.EventId);
            reversal.EventId = "RP0101R";
            Service.InsertItem(reversal);

            Assert.Equal(0m, sales.GetItemById(sale.Id).PaidToDate.Value);
        }

        [Fact]
        public void DeleteItem_TakesTheDepositOffTheOrder()
        {
            var order = NewOrder("SO0102", 80m);
            var saved = Service.InsertItem(NewDeposit("RP0002", order.Id, 30m));
            AllowChangingTransactions();

            Service.DeleteItem(saved.Id);

            Assert.Null(Service.GetItemById(saved.Id));
            Assert.Equal(0m, Orders.GetItemById(order.Id).PaidToDate.Value);
        }
    }
}
