/*
 * Reads bank feed journal lines by journal line ids or by bank feed transaction id, always within
 * the caller's session. Deleting a line first sets its bank feed transaction's status to Waiting
 * in that same session. Only then does the base delete run.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(ISAPIBankFeedJournalLineService))]
    public class BankFeedJournalLineService : BusinessObjectService<ISAPIBankFeedJournalLine, ISAPIBankFeedJournalLine>, ISAPIBankFeedJournalLineService
    {
        public BankFeedJournalLineService(ICompanyFile cf) : base(cf)
        {
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(IDataSession ds, int[] journalLineIds)
        {
            // The factory returns the repository for ISAPIBankFeedJournalLine, which is cast to
            // the specific interface. A repository of another type throws InvalidCastException.
            var repo = (IBankFeedJournalLineRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedJournalLine>();
            return repo.GetItemsByJournalLines((IUnitOfWork) ds, journalLineIds);
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByBankFeedTransactionId(IDataSession ds, int bankFeedTransactionId)
        {
            var repo = (IBankFeedJournalLineRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedJournalLine>();
            return repo.GetItemsByBankFeedTransactionId((IUnitOfWork) ds, bankFeedTransactionId);
        }

        /// <summary>
        /// Works on one transaction: the line's BankFeedTransactionId is wrapped in a one-element
        /// array for the batch status update. The update goes through the caller's session before
        /// base.DeleteItem runs. The base result and validation results are returned unchanged.
        /// </summary>
        protected override bool DeleteItem(IDataSession ds, ISAPIBankFeedJournalLine itemToDelete, out IEnumerable<IValidationResult> results, bool returnValidationWarnings)
        {
            var tranRepo = (IBankFeedTransactionRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedTransaction>();
            tranRepo.UpdateStatus((IUnitOfWork) ds, new[] { itemToDelete.BankFeedTransactionId }, FeedTransactionStatus.Waiting);

            return base.DeleteItem(ds, itemToDelete, out results, returnValidationWarnings);
        }
    }
}
