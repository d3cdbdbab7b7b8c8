/*
 * Tests receiving a refund from a supplier against a supplier debit. NewDebit saves a purchase of
 * -50 on account 11 for the given supplier. NewRefund builds an unsaved refund of 50 into the
 * given account, with one line taking 50 off that debit. The first test saves the refund into
 * account 4 and checks its number, its journal and the debit's paid-to-date. The second passes no
 * account and expects the required-field error.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class ReceiveRefundEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ReceiveRefundEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IReceiveRefundEventService Service => _file.Application.CreateService<IReceiveRefundEventService>(_file.CompanyFile);

        private IPurchaseEventService Purchases => _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);

        /// <summary>A supplier debit (a purchase of -50 on the payables account 11).</summary>
        private IPurchaseEvent NewDebit(string eventId, int supplierId)
        {
            var debit = Purchases.GetNewItem();
            debit.EventId = eventId;
            debit.CardId = supplierId;
            debit.DateOccurred = new DateTime(2026, 3, 10);
            debit.AccountId = 11;
            var line = Purchases.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = -50m;
            line.Description = "returned paper";
            debit.Lines.Add(line);
            return Purchases.InsertItem(debit);
        }

        private IReceiveRefundEvent NewRefund(int? accountId, int supplierId, int purchaseEventId)
        {
            var refund = Service.GetNewItem();
            refund.DateOccurred = new DateTime(2026, 3, 15);
            // accountId may be null, and the second test uses that to trigger the required-field
            // error.
            refund.AccountId = accountId;
            refund.CardId = supplierId;
            refund.Amount.Value = 50m;
            var line = Service.GetNewEventLine();
            line.PurchaseEventId = purchaseEventId;
            line.AccountId = 11;
            line.Amount.Value = 50m;
            refund.Lines.Add(line);
            return refund;
        }

        [Fact]
        public void InsertItem_ReceivesTheSuppliersRefund_NumberedFromItsSequence_AndSettlesTheDebit()
        {
            var supplier = _file.NewSupplier("Paper Mill", "SUP-RR1");
            var debit = NewDebit("PD0001", supplier);

            // No event id is set on the refund, so the saved one takes its number from its
            // sequence.
            var saved = Service.InsertItem(NewRefund(4, supplier, debit.Id));

            // The refund is expected to get the sequence's first number, zero-padded to six
            // digits.
            Assert.Equal("000001", saved.EventId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // The 50 arrives as a debit to account 4, and the matching credit of 50 on account 11
            // takes up the supplier's debit.
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == 4 && !l.IsCredit).Amount.Value);
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == 11 && l.IsCredit).Amount.Value);
            // The debit's paid-to-date reaches -50, equal to its -50 total.
            Assert.Equal(-50m, Purchases.GetItemById(debit.Id).PaidToDate.Value);
        }

        [Fact]
        public void InsertItem_RefusesARefundWithoutAnAccount()
        {
            var supplier = _file.NewSupplier("Ink Works", "SUP-RR2");
            var debit = NewDebit("PD0002", supplier);

            var refused = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewRefund(null, supplier, debit.Id)));

            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.Field_IsRequiredField);
        }
    }
}
