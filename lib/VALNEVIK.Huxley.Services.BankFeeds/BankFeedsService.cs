using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.BankFeeds
{
    /// <summary>
    /// The bank-feed matching of journal lines: when the lines of an event go (the event is deleted or reversed),
    /// their approvals are removed, the bank-feed transactions wait to be matched again and the lines are no
    /// longer cleared.
    /// </summary>
    [RegisterProfiledType(typeof(ISAPIBankFeedsService))]
    public class BankFeedsService : Service, ISAPIBankFeedsService
    {
        public BankFeedsService(ICompanyFile cf)
            : base(cf)
        {
        }

        public void UnapproveTransactionByJournalLineIds(int[] journalLineIds)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(false))
            {
                var approvals = (IBankFeedJournalLineRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedJournalLine>();
                var transactions = (IBankFeedTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIBankFeedTransaction>();

                var found = approvals.GetItemsByJournalLines(uow, journalLineIds).ToList();
                if (found.Count == 0)
                {
                    return;
                }

                transactions.UpdateStatus(uow, found.Select(a => a.BankFeedTransactionId).Distinct().ToArray(), FeedTransactionStatus.Waiting);
                foreach (var approval in found)
                {
                    approvals.Delete(uow, approval);
                }

                uow.SubmitChanges();
            }

            var journalService = (ISAPIJournalService)CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Accounting.IJournalService>(CompanyFile);
            journalService.UpdateJournalLinesClearStatus(journalLineIds, false);
        }
    }
}
