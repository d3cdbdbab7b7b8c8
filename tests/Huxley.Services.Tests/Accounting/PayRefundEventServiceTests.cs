/*
 * Tests paying a customer's credit back out of a bank account. Each test instance creates its
 * customer once and caches the id in _customerId. A credit sale of -50 is saved first, then a
 * refund of 50 is drawn on the bank account and linked to that sale by its single line. The first
 * test checks the journal, the sale's paid-to-date and the lookup of refunds by sale. The second
 * links the refund to a sale id that does not exist and expects the reference check to refuse it.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Huxley.Services.Tests.PayrollAU;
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

        /// <summary>The cash account (an asset of the bank balance kind) refunds are paid from.</summary>
        private int Bank => _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

        /// <summary>
        /// Zero means no customer has been made yet, since an int field starts at 0.
        /// </summary>
        private int _customerId;

        /// <summary>The customer refunded (made the first time).</summary>
        private int Customer()
        {
            if (_customerId == 0)
            {
                _customerId = _file.NewCustomer("Refund Customer", 0m);
            }
            return _customerId;
        }

        /// <summary>A customer credit (a sale of -50 on the receivables account 11).</summary>
        private ISaleEvent NewCredit(string eventId)
        {
            var credit = Sales.GetNewItem();
            credit.EventId = eventId;
            credit.DateOccurred = new DateTime(2026, 3, 2);
            credit.AccountId = 11;
            credit.CardId = Customer();
            var line = Sales.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = -50m;
            line.Description = "returned goods";
            credit.Lines.Add(line);
            return Sales.InsertItem(credit);
        }

        private IPayRefundEvent NewRefund(string eventId, int saleEventId)
        {
            var refund = Service.GetNewItem();
            refund.EventId = eventId;
            refund.DateOccurred = new DateTime(2026, 3, 6);
            refund.AccountId = Bank;
            refund.CardId = Customer();
            // The header amount matches the single line's 50 and the credit's 50, so the refund
            // covers the credit in full.
            refund.Amount.Value = 50m;
            var line = Service.GetNewLine();
            // This line ties the refund to the credit, and that link is what the sale-reference
            // check and GetRefundsBySaleEventId rely on.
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
            // The money leaves the bank as a credit of 50, and a debit of 50 on account 11 takes
            // up the customer's credit there.
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == Bank && l.IsCredit).Amount.Value);
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == 11 && !l.IsCredit).Amount.Value);
            // The credit's paid-to-date reaches -50, matching its -50 total.
            Assert.Equal(-50m, Sales.GetItemById(credit.Id).PaidToDate.Value);
            Assert.Equal(saved.Id, Service.GetRefundsBySaleEventId(credit.Id).Single().Id);
        }

        [Fact]
        public void InsertItem_RefusesARefundOfASaleThatDoesNotExist()
        {
            // Id 9999 is taken as one that no sale holds in this file.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewRefund("CHQR02", 9999)));

            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.SaleEventReferenceNotFound);
        }
    }
}
