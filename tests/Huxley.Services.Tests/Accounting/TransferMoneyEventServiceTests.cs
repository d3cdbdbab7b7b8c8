/*
 * Exercises the transfer-money service against a shared company file fixture. Each test builds a
 * transfer of 250 from one bank account to another, saves it, and then checks one of three things:
 * the journal it posts and its reversal, its deletion, or how an update carries a bank feed
 * approval along. The fixture lives for the whole class, so accounts, saved transfers and the
 * changeable-transactions setting carry over from test to test. For that reason each test uses its
 * own event id.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Huxley.Services.Tests.PayrollAU;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class TransferMoneyEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TransferMoneyEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>Two bank accounts (assets of the bank kind) money is transferred between.</summary>
        private int Cheque => _file.Account("Transfer Cheque Account", AccountType.Asset, SubAccountType.Bank);

        private int Savings => _file.Account("Transfer Savings Account", AccountType.Asset, SubAccountType.Bank);

        private ITransferMoneyEventService Service => _file.Application.CreateService<ITransferMoneyEventService>(_file.CompanyFile);

        /// <summary>
        /// Builds an unsaved transfer that moves 250 from Cheque to Savings. The first test matches
        /// this amount and memo against the posted journal.
        /// </summary>
        private ITransferMoneyEvent NewTransfer(string eventId)
        {
            var transfer = Service.GetNewItem();
            transfer.EventId = eventId;
            transfer.DateOccurred = new DateTime(2026, 3, 1);
            transfer.FromAccountId = Cheque;
            transfer.ToAccountId = Savings;
            transfer.Amount = 250m;
            transfer.Memo = "to savings";
            return transfer;
        }

        [Fact]
        public void InsertItem_PostsABalancedBankingJournal_AndReversalSwapsTheSides()
        {
            var saved = Service.InsertItem(NewTransfer("TR0001"));

            // Exactly one journal is expected per transfer event. Single fails the test if the
            // insert posted none or several.
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.Banking, journal.SourceJournalType);
            Assert.Equal("to savings", journal.Description);
            // The from-account is credited and the to-account debited, each for the full 250, so
            // the journal balances.
            Assert.Equal(250m, journal.JournalLines.Single(l => l.AccountId == Cheque && l.IsCredit).Amount.Value);
            Assert.Equal(250m, journal.JournalLines.Single(l => l.AccountId == Savings && !l.IsCredit).Amount.Value);

            // The reversal is built from the stored transfer. Its accounts swap sides, and its
            // event id is left null rather than copied.
            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            Assert.Equal(Savings, reversal.FromAccountId);
            Assert.Equal(Cheque, reversal.ToAccountId);
            Assert.Null(reversal.EventId);
        }
    
        [Fact]
        public void DeleteItem_IsRefusedWhileTransactionsAreUnchangeable_ThenRemovesTheTransferAndItsJournal()
        {
            var saved = Service.InsertItem(NewTransfer("TR0002"));

            // While transactions are unchangeable, the delete is refused with a validation
            // exception and nothing is removed.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.DeleteItem(saved.Id));
            Assert.Contains(refused.ValidationResults, r => r.Code == ValidationCodes.EventChangeableTransactionsDelete);

            // Switching this on persists in the shared fixture, so later tests in the class also
            // see changeable transactions.
            _file.SetChangeableTransactions(true);

            Service.DeleteItem(saved.Id);

            Assert.Null(Service.GetItemById(saved.Id));
            // Deleting the transfer also removes its journal, so no transactions remain for the
            // event id.
            Assert.Empty(_file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id));
        }

        [Fact]
        public void UpdateItem_MovesTheBankFeedApprovalOfABankLine_OntoItsNewJournalLine()
        {
            var saved = Service.InsertItem(NewTransfer("TR0003"));
            var journals = (VALNEVIK.Huxley.Services.API.Journal.ISAPIJournalService)_file.Application.CreateService<IJournalService>(_file.CompanyFile);
            var feeds = _file.Service<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIBankFeedTransactionService>();
            var approvals = _file.Service<VALNEVIK.Huxley.Services.API.Entities.ISAPIBankFeedJournalLineService>();
            var feed = feeds.GetNewItem();
            feed.Status = VALNEVIK.Huxley.API.Services.BankFeeds.FeedTransactionStatus.Approved;
            feed = feeds.InsertItem(feed);
            // The approval links the approved feed to the Cheque-side journal line. It is
            // submitted in its own unit of work before the update runs.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                var approval = approvals.GetNewItem();
                approval.BankFeedTransactionId = feed.Id;
                approval.JournalLine = (VALNEVIK.Huxley.Services.API.Entities.ISAPIJournalLine)journals.GetTransactionsByEvent(ds, saved.Id).Single().JournalLines.Single(l => l.AccountId == Cheque);
                approvals.InsertItem(ds, approval);
                ds.SubmitChanges();
            }
            // The update below changes only the memo, and it must be allowed, so changeable
            // transactions are turned on.
            _file.SetChangeableTransactions(true);

            var transfer = Service.GetItemById(saved.Id);
            transfer.Memo = "to savings, March";
            Service.UpdateItem(transfer);

            // After the update the Cheque line is looked up afresh. The approval is expected to
            // point at this line's id, so the update must carry it over to the new line.
            var chequeLine = journals.GetTransactionsByEvent(saved.Id).Single().JournalLines.Single(l => l.AccountId == Cheque);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.Equal(feed.Id, approvals.GetItemsByJournalLines(ds, new[] { chequeLine.Id }).Single().BankFeedTransactionId);
            }
        }
    }
}
