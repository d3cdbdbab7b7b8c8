/*
 * Exercises the cash payment service against one company file that xUnit shares across every test
 * in the class, so each test uses its own event identifier and saved records pile up from test to
 * test. A payment is built by NewPayment, saved through InsertItem, read back, and then checked
 * through the journal posted for it, which is found by the payment's record id. The reversal test
 * also creates an identifier sequence so that the saved reversal gets a generated number. The
 * cheque test reaches a method through the concrete service type, because the interface does not
 * carry it.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class CashPaymentServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashPaymentServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>The new file's Business Bank Account (1-1110), which spend money is paid from.</summary>
        private const int Bank = 3;

        /// <summary>
        /// A service is requested from the application on every access, so nothing is cached in the
        /// test class.
        /// </summary>
        private ICashPaymentService Service => _file.Application.CreateService<ICashPaymentService>(_file.CompanyFile);

        /// <summary>
        /// The header and its one line carry the same amount, so a payment of 80 has a single line
        /// of 80 to account 12 and the payment balances.
        /// </summary>
        private ICashPaymentEvent NewPayment(string eventId, decimal amount)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 3, 2);
            payment.AccountId = Bank;
            payment.Amount.Value = amount;
            payment.Memo = "stationery";
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "paper";
            payment.Lines.Add(line);
            return payment;
        }

        [Fact]
        public void InsertItem_SpendsMoneyFromTheBank_WithAJournalCreditingTheBankAndDebitingTheLine()
        {
            var saved = Service.InsertItem(NewPayment("CP0001", 80m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal("paper", read.Lines.Single().Description);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // Money leaves the bank, so for a payment of 80 the bank is credited 80 and the line's
            // account 12 is debited 80.
            Assert.Equal(80m, journal.JournalLines.Single(l => l.AccountId == Bank && l.IsCredit).Amount.Value);
            Assert.Equal(80m, journal.JournalLines.Single(l => l.AccountId == 12 && !l.IsCredit).Amount.Value);
        }

        [Fact]
        public void GetReversal_PaysTheAmountsBack_LinkedToTheOriginal_AndNumberedFromTheReversalSequence()
        {
            var saved = Service.InsertItem(NewPayment("CP0002", 45m));

            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            Assert.Equal(saved.Id, reversal.ReversedCashPaymentEventId);
            // The reversal line carries the negated amount, so the original 45 becomes -45.
            Assert.Equal(-45m, reversal.Lines.Single().Amount.Value);

            var sequences = _file.Application.CreateService<ISAPIIdentifierSequenceService>(_file.CompanyFile);
            var sequence = sequences.GetNewIdentifierSequence();
            sequence.SequenceType = IdentifierSequenceEventType.CashPaymentReversal;
            sequence.Prefix = "CR";
            sequence.FormatSpecifier = "000";
            sequence.MaxValue = 999;
            sequences.InsertItem(sequence);
            // Clearing the copied identifier lets InsertItem number the reversal from the sequence
            // just added: prefix CR followed by the first value in the format 000 gives CR001.
            reversal.EventId = null;
            var savedReversal = Service.InsertItem(reversal);

            Assert.Equal("CR001", savedReversal.EventId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(savedReversal.Id).Single();
            // Debits count positive and credits negative; the reversal must leave account 12 with
            // a net credit of 45, so the signed sum plus 45 is zero.
            Assert.Equal(0m, journal.JournalLines.Where(l => l.AccountId == 12).Sum(l => l.IsCredit ? -l.Amount.Value : l.Amount.Value)
                + 45m);
        }

        [Fact]
        public void UpdateChequeAlreadyPrinted_MarksTheBatch_WhenTheLastChequeNumberIsNotANumber()
        {
            var first = Service.InsertItem(NewPayment("CP0101", 10m));
            var second = Service.InsertItem(NewPayment("CP0102", 20m));

            ((VALNEVIK.Huxley.Services.Accounting.EventManagement.CashPaymentService)Service).UpdateChequeAlreadyPrinted(new[] { first.Id, second.Id }, new[] { "101", "102A" });

            // Ids and cheque numbers are paired by position; afterwards the first payment is
            // flagged as already printed and the second takes 102A as its identifier.
            Assert.True(Service.GetItemById(first.Id).ChequeAlreadyPrinted);
            Assert.Equal("102A", Service.GetItemById(second.Id).EventId);
        }

    }
}
