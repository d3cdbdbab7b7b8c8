/*
 * Exercises the journal service through its ISAPIJournalService interface. Tests cover storing
 * transactions, consolidating and normalising lines, and queries by event, account, card and job.
 * They also cover clear status and reconciliation, deletion by reversal, audit grouping, retained
 * earnings checks, and posting to account and job balances. Most tests store their own journals
 * through the Post helpers. Each helper first submits a fresh BusinessEvent with a random GJ
 * number, then inserts the journal against it in a second submit. Fresh accounts from NewAccount
 * carry random names, so tests sharing the fixture's company file don't mix their balances or
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Huxley.Services.Tests.PayrollAU;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.Journal;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Journal
{
    public class JournalServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;
        private readonly ISAPIJournalService _service;

        public JournalServiceTests(TestCompanyFile file)
        {
            _file = file;
            // The service is cast to ISAPIJournalService, the interface that exposes the
            // unit-of-work and audit methods these tests call. The cast throws if the service does
            // not implement it.
            _service = (ISAPIJournalService)file.Application.CreateService<IJournalService>(file.CompanyFile);
        }

        /// <summary>A new detail account of the type, made by the account service.</summary>
        private int NewAccount(AccountType type = AccountType.Asset)
        {
            // Eight hex characters of a new GUID keep names apart across tests sharing the
            // fixture. The type defaults to Asset.
            return _file.Account("Test " + Guid.NewGuid().ToString("N").Substring(0, 8), type);
        }

        /// <summary>
        /// Shorthand for a journal with no job and no card.
        /// </summary>
        private IJournalTransaction Post(DateTime date, params (int? account, decimal amount, bool credit)[] lines)
        {
            return Post(date, null, lines);
        }

        private IJournalTransaction Post(DateTime date, int? jobId, params (int? account, decimal amount, bool credit)[] lines)
        {
            return Post(date, jobId, null, lines);
        }

        /// <summary>
        /// Each tuple becomes one line with that account, amount and side, and every line gets the
        /// same job. Called with no lines, it still stores the event and an empty transaction; some
        /// tests use it only to get a BusinessEventID.
        /// </summary>
        private IJournalTransaction Post(DateTime date, int? jobId, int? cardId, params (int? account, decimal amount, bool credit)[] lines)
        {
            using var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork();
            var businessEvent = new BusinessEvent { EventId = "GJ" + Guid.NewGuid().ToString("N").Substring(0, 6), DateOccurred = date };
            // The event is submitted first so that its generated Id exists before the journal is
            // linked to it.
            uow.GetTable<BusinessEvent>().InsertOnSubmit(businessEvent);
            uow.SubmitChanges();

            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, date);
            transaction.BusinessEventID = businessEvent.Id;
            transaction.CardId = cardId;
            foreach (var (account, amount, credit) in lines)
            {
                var line = _service.GetNewJournalLine();
                line.AccountId = account;
                line.Amount.Value = amount;
                line.IsCredit = credit;
                line.JobId = jobId;
                _service.AddLineIntoTransaction(transaction, line);
            }
            // The first false leaves the journal unposted to account balances; the posting tests
            // below pass true in that place. The result is returned only after SubmitChanges, so
            // later tests can use its lines' Ids.
            var inserted = _service.InsertTransaction(uow, transaction, false, null, false);
            uow.SubmitChanges();
            return inserted;
        }

        [Fact]
        public void InsertTransaction_StoresTheTransactionWithItsLinesUnderItsEvent()
        {
            // Confirms the application hands out the concrete JournalService, so these tests
            // exercise that class.
            Assert.IsType<JournalService>(_service);
            var bank = NewAccount();
            var sales = NewAccount();

            var inserted = (ISAPIJournalTransaction)Post(new DateTime(2026, 8, 3), (bank, 110m, false), (sales, 110m, true));

            // Lines come back in the order they were added, debit then credit. The stored
            // transaction also records an insert audit operation.
            var found = Assert.Single(_service.GetTransactionsByEvent(inserted.BusinessEventID.Value));
            Assert.Equal(new[] { (bank, false), (sales, true) }, found.JournalLines.Select(l => (l.AccountId.Value, l.IsCredit)));
            Assert.All(found.JournalLines, l => Assert.Equal(110m, l.Amount.Value));
            Assert.Equal((int)SecurityAuditJournalTransactionOperationType.InsertJournalTransaction, ((ISAPIJournalTransaction)found).AuditOperationType);
        }

        [Fact]
        public void ConsolidateLinesIntoTransaction_NetsLinesOfTheSameAccountAndJobAndDropsZeroes()
        {
            var transaction = _service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(2026, 8, 1));
            // Account 1 with no job has a 100 debit, a 30 credit and a 150 credit. These net to 80
            // credit, and the descriptions are joined as "Rent; Refund" with the null one skipped.
            // The job 7 line stays separate because its job differs. Account 2's 50 debit and 50
            // credit net to zero and are dropped, leaving two lines.
            _service.ConsolidateLinesIntoTransaction(transaction, new[]
            {
                _service.GetNewJournalLine(1, 100m, 0m, false, null, "Rent"),
                _service.GetNewJournalLine(1, 30m, 0m, true, null, "Refund"),
                _service.GetNewJournalLine(1, 20m, 0m, false, 7, "Job rent"),
                _service.GetNewJournalLine(2, 50m, 0m, false, null, null),
                _service.GetNewJournalLine(2, 50m, 0m, true, null, null),
                _service.GetNewJournalLine(1, 150m, 0m, true, null, null)
            });

            Assert.Equal(2, transaction.JournalLines.Count);
            var rent = transaction.JournalLines[0];
            Assert.Equal((80m, true, "Rent; Refund"), (rent.Amount.Value, rent.IsCredit, rent.Description));
            Assert.Equal(7, transaction.JournalLines[1].JobId);
        }

        [Fact]
        public void GetNewNormalizedJournalLine_TurnsANegativeAmountIntoTheOtherSide()
        {
            // Both the amount and the foreign amount flip sign, and the side flips from debit to
            // credit: -20 and -5 on a debit become 20 and 5 on a credit.
            var line = _service.GetNewNormalizedJournalLine(1, -20m, -5m, false);

            Assert.Equal((20m, 5m, true), (line.Amount.Value, line.AmountForeign, line.IsCredit));
        }

        [Fact]
        public void FindTransactionsByAccount_KeepsTheAccountsTransactionsWithinTheDates()
        {
            var bank = NewAccount();
            var other = NewAccount();
            // Only the 20 journal falls between 10 and 30 September, and the third journal never
            // touches bank. With no dates but a general journal filter, both bank journals are
            // found.
            Post(new DateTime(2026, 9, 1), (bank, 10m, false), (other, 10m, true));
            Post(new DateTime(2026, 9, 15), (bank, 20m, false), (other, 20m, true));
            Post(new DateTime(2026, 9, 15), (other, 30m, false), (other, 30m, true));

            var found = _service.FindTransactionsByAccount(bank, new DateTime(2026, 9, 10), new DateTime(2026, 9, 30), null);

            Assert.Equal(20m, Assert.Single(found).JournalLines[0].Amount.Value);
            Assert.Equal(2, _service.FindTransactionsByAccount(bank, null, null, SourceJournalType.GeneralJournal).Count());
        }

        [Fact]
        public void ClearStatusAndUnreconciled_FollowTheLinesOfTheAccount()
        {
            var bank = NewAccount();
            var sales = NewAccount();
            // Bank gets a 100 debit and then a 40 credit, so the unreconciled total starts at 100
            // - 40 = 60. Clearing the first line leaves only the 40 credit, counted as -40.
            var first = Post(new DateTime(2026, 10, 1), (bank, 100m, false), (sales, 100m, true));
            Post(new DateTime(2026, 10, 20), (bank, 40m, true), (sales, 40m, false));

            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.Equal(60m, _service.GetUnReconciledTotal(ds, bank));
            }
            _service.UpdateJournalLinesClearStatus(new[] { first.JournalLines[0].Id }, true);

            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                Assert.Equal(-40m, _service.GetUnReconciledTotal(ds, bank));
            }
            // With a date, only one of the two journals is listed; with null, both are. Clearing a
            // line therefore does not take its journal off this list.
            Assert.Single(_service.FindUnreconciledTransactions(bank, new DateTime(2026, 10, 10)));
            Assert.Equal(2, _service.FindUnreconciledTransactions(bank, null).Count());
        }

        [Fact]
        public void DeleteTransaction_VoidsAndDetachesTheOriginalAndPostsItsReversalInTheSameGroup()
        {
            var original = (ISAPIJournalTransaction)Post(new DateTime(2026, 11, 2), (NewAccount(), 75m, false), (NewAccount(), 75m, true));
            var eventId = original.BusinessEventID.Value;

            using (var ds = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The transaction is loaded through the same unit of work it is deleted in, and
                // nothing is stored until SubmitChanges.
                _service.DeleteTransaction(ds, _service.GetTransactionsByEvent(ds, eventId).Single(), false);
                ds.SubmitChanges();
            }

            // After deletion the event has no journal of its own. The original stays in the table
            // as Voided, followed by a Reversal grouped under it whose lines swap sides.
            Assert.Empty(_service.GetTransactionsByEvent(eventId));
            // The group is the original plus every transaction whose GroupId is the original's Id.
            // The order check expects GetAllTransactions to yield the original before its
            // reversal.
            var group = _service.GetAllTransactions().Cast<ISAPIJournalTransaction>().Where(t => t.Id == original.Id || t.GroupId == original.Id).ToList();
            Assert.Equal(new[] { JStatus.Voided, JStatus.Reversal }, group.Select(t => t.EntryStatus));
            var reversal = group[1];
            Assert.Equal(new[] { true, false }, reversal.JournalLines.Select(l => l.IsCredit));
            Assert.Equal((int)SecurityAuditJournalTransactionOperationType.DeleteJournalTransaction, reversal.AuditOperationType);
        }

        [Fact]
        public void AuditJournalTransactionCreationEdit_EditsJoinTheGroupOfTheFirstTransaction()
        {
            var first = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, DateTime.Today);
            ((JournalTransaction)first).Id = 41;
            var second = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, DateTime.Today);
            var third = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, DateTime.Today);

            // With no previous transaction there is no group, and null is returned. Each later
            // edit returns the group of the first transaction, 41, even when the previous one is
            // the second with Id 42, and the edit is marked as such in the audit.
            Assert.Null(_service.AuditJournalTransactionCreationEdit(null, first, null));
            Assert.Equal(41, _service.AuditJournalTransactionCreationEdit(null, second, first));
            ((JournalTransaction)second).Id = 42;
            Assert.Equal(41, _service.AuditJournalTransactionCreationEdit(null, third, second));
            Assert.Equal((int)SecurityAuditJournalTransactionOperationType.EditJournalTransaction, third.AuditOperationType);
        }

        [Theory]
        [InlineData(2026, 6, 30, true)]
        [InlineData(2026, 7, 1, false)]
        public void PreviousFinancialYearHelper_ADateBeforeTheStartOfTheYearIsInThePreviousYear(int year, int month, int day, bool previous)
        {
            // A date before the start of the current financial year counts as the previous year.
            // The day before the start gives true; the start day itself gives false.
            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(year, month, day));

            Assert.Equal(previous, new PreviousFinancialYearHelper(_file.CompanyFile).IsInPreviousFinancialYear(transaction));
        }

        [Fact]
        public void JobReferences_AreFoundAndCanBeRemoved()
        {
            // Both lines carry job 901. After RemoveJobReferencedByJournalTransactions and a
            // submit, no journal is found for that job.
            Post(new DateTime(2026, 12, 1), 901, (NewAccount(), 5m, false), (NewAccount(), 5m, true));

            Assert.Single(_service.GetJournalTransactionsByJobId(901));
            using (var ds = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                Assert.True(_service.HasReferenceToJob(ds, 901));
                _service.RemoveJobReferencedByJournalTransactions(ds, 901);
                ds.SubmitChanges();
            }
            Assert.Empty(_service.GetJournalTransactionsByJobId(901));
        }

        [Fact]
        public void ValidateReconcile_RefusesAnAncientDateAndWarnsOfAFutureOne()
        {
            // A date far in the past throws with one InvalidReconciliationDate result. A date
            // after today only adds a warning to the out results, and today gives none.
            var ex = Assert.Throws<HuxleyValidationException>(() => _service.ValidateReconcile(new DateTime(1700, 1, 1), out _));
            Assert.Equal(ValidationCodes.InvalidReconciliationDate, Assert.Single(ex.Results).Code);

            _service.ValidateReconcile(DateTime.Today.AddDays(1), out var results);
            Assert.Equal(ValidationCodes.ReconcileDateIsInFuture, Assert.Single(results).Code);
            _service.ValidateReconcile(DateTime.Today, out results);
            Assert.Empty(results);
        }

        [Fact]
        public void TransactionsOfACardAndOfAnAccount_AreFound()
        {
            var account = NewAccount();
            // The journal has no job and card 501, so it is found for card 501 and for the account
            // but not for card 502.
            Post(new DateTime(2026, 12, 5), null, 501, (account, 8m, false), (NewAccount(), 8m, true));

            using var ds = _file.CompanyFile.GetNewUnitOfWork(true);
            Assert.Single(_service.GetJournalTransactionsByCardId(ds, 501));
            Assert.Empty(_service.GetJournalTransactionsByCardId(ds, 502));
            Assert.Single(_service.GetJournalTransactionsByAccountId(ds, account));
            Assert.True(_service.HasJournalTransactionsReferenceAccountId(ds, account));
        }

        [Fact]
        public void PostRetainedEarnings_NeedsAnEventAndALineOnTheRetainedEarningsAccount()
        {
            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(2026, 7, 1));
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(NewAccount(), 10m, 0m, true, null, null));

            using var ds = _file.CompanyFile.GetNewUnitOfWork();
            // The event link is checked before the lines. With no BusinessEventID an application
            // exception is thrown. Once an id is set, validation fails because no line is on the
            // retained earnings account.
            var noEvent = Assert.Throws<HuxleyApplicationException>(() => _service.PostRetainedEarnings(ds, transaction));
            Assert.Equal(ExceptionCodes.MissingInterTransactionalRelationship, noEvent.Code);
            transaction.BusinessEventID = 1;
            var noAccount = Assert.Throws<HuxleyValidationException>(() => _service.PostRetainedEarnings(ds, transaction));
            Assert.Equal(ValidationCodes.RetainedEarningsAccountIsMissing, Assert.Single(noAccount.Results).Code);
        }

        [Fact]
        public void InsertTransaction_AJournalOfANewEventIsSavedWithTheEvent()
        {
            var businessEvent = new BusinessEvent { EventId = "GJ-NEW", DateOccurred = new DateTime(2026, 8, 20) };
            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, businessEvent.DateOccurred);
            transaction.BusinessEvent = businessEvent;
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(NewAccount(), 12m, 0m, false, null, null));
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(NewAccount(), 12m, 0m, true, null, null));

            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The event is not yet stored when the journal is inserted. InsertTransaction
                // returns the very transaction passed in, and queuing the event in the same unit
                // of work lets one SubmitChanges save both.
                Assert.Same(transaction, _service.InsertTransaction(uow, transaction, false, null));
                uow.GetTable<BusinessEvent>().InsertOnSubmit(businessEvent);
                uow.SubmitChanges();
            }

            Assert.Equal(2, Assert.Single(_service.GetTransactionsByEvent(businessEvent.Id)).JournalLines.Count);
        }

        [Fact]
        public void InsertTransaction_PostedToAccountsMovesEachAccountsBalanceByItsNaturalSide()
        {
            var bank = NewAccount(AccountType.Asset);
            var loan = NewAccount(AccountType.Liability);
            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(2026, 9, 9));
            // A Post with no lines supplies a stored event id for this transaction.
            transaction.BusinessEventID = ((ISAPIJournalTransaction)Post(new DateTime(2026, 9, 9))).BusinessEventID;
            // Bank is debited 500 and credited 20, and loan is credited 500 and debited 20. An
            // asset grows on debits and a liability on credits, so both balances end at 480, and
            // the bank register's activity is the same 480.
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(bank, 500m, 0m, false, null, null));
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(loan, 500m, 0m, true, null, null));
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(loan, 20m, 0m, false, null, null));
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(bank, 20m, 0m, true, null, null));

            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // The true argument posts the transaction to account balances, which
                // IsPostedToAccounts then reports.
                _service.InsertTransaction(uow, transaction, true, null);
                uow.SubmitChanges();
            }

            Assert.True(transaction.IsPostedToAccounts);
            using var read = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true);
            Assert.Equal(480m, read.GetTable<AccountBalance>().Single(b => b.AccountId == bank).CurrentBalance);
            Assert.Equal(480m, read.GetTable<AccountBalance>().Single(b => b.AccountId == loan).CurrentBalance);
            Assert.Equal(480m, read.GetTable<AccountRegister>().Single(r => r.AccountId == bank).Activity);
        }

        [Fact]
        public void InsertTransaction_PostedToAccountsAddsJobLinesToTheJobByTheAccountsSide()
        {
            var income = NewAccount(AccountType.Income);
            var bank = NewAccount(AccountType.Asset);
            var jobs = _file.Application.CreateService<IJobService>(_file.CompanyFile);
            var job = jobs.GetNewItem();
            job.Identifier = "FIT-OUT";
            job.Name = "Fit-out";
            var jobId = jobs.InsertItem(job).Id;
            var transaction = (ISAPIJournalTransaction)_service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(2026, 10, 4));
            transaction.BusinessEventID = ((ISAPIJournalTransaction)Post(new DateTime(2026, 10, 4))).BusinessEventID;
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(bank, 300m, 0m, false, null, null));
            // Only the income line carries the job. Its 300 credit gives the job a 300 balance on
            // the income account, and the job register records 300 as income.
            _service.AddLineIntoTransaction(transaction, _service.GetNewJournalLine(income, 300m, 0m, true, jobId, null));

            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                _service.InsertTransaction(uow, transaction, true, null);
                uow.SubmitChanges();
            }

            using var read = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true);
            Assert.Equal(300m, read.GetTable<JobBalance>().Single(b => b.JobId == jobId && b.AccountId == income).CurrentBalance);
            Assert.Equal(300m, read.GetTable<JobRegister>().Single(r => r.JobId == jobId).Income);
        }

        [Fact]
        public void Reconciliation_UndoingADateClearsItsLinesAndTakesTheAccountBackToTheDateBefore()
        {
            var bank = NewAccount();
            var first = Post(new DateTime(2026, 9, 20), (bank, 10m, false), (NewAccount(), 10m, true));
            var second = Post(new DateTime(2026, 9, 25), (bank, 15m, false), (NewAccount(), 15m, true));
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Reconciled dates are written straight to the bank lines: the first at 30
                // September and the second at 31 October.
                uow.GetTable<JournalLine>().Single(l => l.RecordID == first.JournalLines[0].Id).ReconciledDate = new DateTime(2026, 9, 30);
                uow.GetTable<JournalLine>().Single(l => l.RecordID == second.JournalLines[0].Id).ReconciledDate = new DateTime(2026, 10, 31);
                uow.SubmitChanges();
            }

            // ReconcileEmptyAccount sets the account's last reconcile date to 31 October. Undoing
            // that date clears the lines reconciled on it and moves the account back to the latest
            // earlier date, 30 September. That leaves only the 25 September journal unreconciled.
            _service.ReconcileEmptyAccount(bank, new DateTime(2026, 10, 31));
            Assert.Equal(new DateTime(2026, 10, 31), LastReconcileDate(bank));
            _service.UndoReconciliation(bank, new DateTime(2026, 10, 31));

            Assert.Equal(new DateTime(2026, 9, 30), LastReconcileDate(bank));
            Assert.Equal(new[] { 25 }, _service.FindUnreconciledTransactions(bank, null).Select(t => t.DateOccurred.Value.Day));
        }

        /// <summary>
        /// Reads the account's LastReconcileDate through a fresh unit of work, so values written by
        /// the service are seen.
        /// </summary>
        private DateTime? LastReconcileDate(int accountId)
        {
            using var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true);
            return uow.GetTable<Account>().Single(a => a.RecordID == accountId).LastReconcileDate;
        }
    }
}
