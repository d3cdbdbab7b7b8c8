/*
 * Reads and maintains journal transactions through a repository obtained from the company file's
 * repository factory. It supports lookups by business event, active transactions, unreconciled
 * totals per account, the last id and row hashes. Insert and update validation return no results,
 * so nothing at this level rejects a save. Deletion is a soft void: the record is marked voided
 * and detached from its business event rather than removed.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using System;

namespace VALNEVIK.Huxley.Services.Entities
{
    public class JournalTransactionService : BusinessObjectService<IJournalTransaction, ISAPIJournalTransaction>
    {
        public JournalTransactionService(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// An empty list means insert validation always passes here; update validation below
        /// behaves the same way.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IJournalTransaction entity)
        {
            return new List<IValidationResult>();
        }

        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IJournalTransaction entity)
        {
            return new List<IValidationResult>();
        }

        public IEnumerable<ISAPIJournalTransaction> GetTransactionsByEvent(int businessEventId)
        {
            using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                return this.GetTransactionsByEvent(dataSession, businessEventId);
            }
        }

        public IEnumerable<ISAPIJournalTransaction> GetTransactionsByEvent(IDataSession ds, int businessEventId)
        {
            return
                JournalTransactionRepository.GetJournalTransactionByBusinessEventId((IUnitOfWork)ds, businessEventId);
        }

        /// <summary>
        /// Copies every line from JournalLines into the entity's JournalLine collection. Both casts
        /// require the concrete JournalTransaction and JournalLine types, and JournalLine is not
        /// cleared first, so existing entries stay.
        /// </summary>
        public void OnBeforeSave(IJournalTransaction journalTransaction)
        {
            var transaction = (JournalTransaction)journalTransaction;
            foreach (IJournalLine line in transaction.JournalLines)
            {
                transaction.JournalLine.Add((JournalLine)line);
            }
        }

        public IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IDataSession ds)
        {
            return ((IJournalTransactionRepository)Repository).GetAllActiveTransactions((IUnitOfWork)ds);
        }

        /// <summary>
        /// Replaces physical deletion: the journal's status becomes Voided and its BusinessEvent
        /// link is cleared. It always reports success with no validation results, and
        /// haltOnWarnings plays no part.
        /// </summary>
        protected override bool DeleteItem(IDataSession ds, IJournalTransaction item, out IEnumerable<IValidationResult> results,
            bool haltOnWarnings)
        {
            var journal = (ISAPIJournalTransaction) item;
            journal.EntryStatus = JStatus.Voided;
            journal.BusinessEvent = null;

            results = new List<IValidationResult>();
            return true;
        }

        public IJournalLine GetNewLine()
        {
            Authorize();
            return JournalTransactionRepository.GetNewLine();
        }

        /// <summary>
        /// Resolved from the repository factory on every access instead of being cached in a field.
        /// </summary>
        private IJournalTransactionRepository JournalTransactionRepository
        {
            get { return (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>(); }
        }

        public decimal GetUnReconciledTotal(IDataSession ds, int accountId)
        {
            return JournalTransactionRepository.GetUnReconciledTotal((IUnitOfWork)ds, accountId);
        }

        /// <summary>
        /// Opens its own data session and asks the repository for the last id inside that session.
        /// </summary>
        public int GetLastItemId(IDataSession dataSession)
        {
            using (var ds = CompanyFile.GetNewDataSession())
            {
                var repository = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
                return repository.GetLastItemId((IUnitOfWork)ds);
            }
        }

        /// <summary>
        /// Also runs on a freshly opened data session; the hash comes from the repository for the
        /// given record id.
        /// </summary>
        public byte[] GetItemRowHash(IDataSession dataSession, int recordId)
        {
            using (var ds = CompanyFile.GetNewDataSession())
            {
                var repository = (IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>();
                return repository.GetItemRowRowHash((IUnitOfWork)ds, recordId);
            }
        }

        internal IEnumerable<IJournalTransaction> GetItemsById(IDataSession ds, IEnumerable<int> ids)
        {
            return JournalTransactionRepository.GetItemsById((IUnitOfWork)ds, ids);
        }

        internal DateTime? GetPreviousReconciledDate(IDataSession ds, int accountId, DateTime currentReconciledDate)
        {
            return JournalTransactionRepository.GetPreviousReconciledDate((IUnitOfWork)ds, accountId, currentReconciledDate);
        }
    }
}
