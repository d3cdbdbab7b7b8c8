using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class PayRefundEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PayRefundEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IPayRefundEventService Service => _file.Application.CreateService<IPayRefundEventService>(_file.CompanyFile);

        private ISaleEventService Sales => _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);

        /// <summary>A customer credit (a sale of -50 on the receivables account 11).</summary>
        private ISaleEvent NewCredit(string eventId)
        {
            var credit = Sales.GetNewItem();
            credit.EventId = eventId;
            credit.DateOccurred = new DateTime(2026, 3, 2);
            credit.AccountId = 11;
            credit.CardId = Customer("Refunded Customer " + eventId, "CUS-" + eventId);
            var line = Sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = -50m;
            line.Description = "returned goods";
            credit.Lines.Add(line);
            return Sales.InsertItem(credit);
        }

        private int Customer(string name, string identifier)
        {
            var cards = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.CompanyName = name;
            customer.Identifier = identifier;
            return cards.InsertItem(customer).Id;
        }

        private IPayRefundEvent NewRefund(string eventId, int saleEventId)
        {
            var refund = Service.GetNewItem();
            refund.CardId = Sales.GetItemById(saleEventId)?.CardId;
            refund.EventId = eventId;
            refund.DateOccurred = new DateTime(2026, 3, 6);
            refund.AccountId = 13;
            refund.Amount.Value = 50m;
            var line = Service.GetNewLine();
            line.SaleEventId = saleEventId;
            line.AccountId = 11;
            line.Amount.Value = 50m;
            refund.Lines.Add(line);
            return refund;
        }

        [Fact]
        public void InsertItem_RefundsTheCustomersCredit_OutOfTheBank()
        {
            var credit = NewCredit("CRN001");

            var saved = Service.InsertItem(NewRefund("CHQR01", credit.Id));

            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == 13 && l.IsCredit).Amount.Value);
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == 11 && !l.IsCredit).Amount.Value);
            Assert.Equal(-50m, Sales.GetItemById(credit.Id).PaidToDate.Value);
            Assert.Equal(saved.Id, Service.GetRefundsBySaleEventId(credit.Id).Single().Id);
        }

        [Fact]
        public void InsertItem_RefusesARefundOfASaleThatDoesNotExist()
        {
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewRefund("CHQR02", 9999)));

            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.SaleEventReferenceNotFound);
        }
    }
}
