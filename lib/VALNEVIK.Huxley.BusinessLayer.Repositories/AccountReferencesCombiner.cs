using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves the account's history when two accounts are combined: the journal lines and job budgets of the secondary
    /// account are given to the primary (the balances are moved by the account financial service).
    /// </summary>
    public class AccountReferencesCombiner : ICombineAccounts
    {
        public void CombineAccounts(IUnitOfWork uow, IAccountPair pair)
        {
            var context = (HuxleyDataContext)uow;
            foreach (var line in context.Set<JournalLine>().Where(l => l.AccountRecordId == pair.SecondaryAccountId))
            {
                line.AccountRecordId = pair.PrimaryAccountId;
            }
            foreach (var budget in context.Set<JobBudget>().Where(b => b.AccountId == pair.SecondaryAccountId))
            {
                budget.AccountId = pair.PrimaryAccountId;
            }
        }
    }
}
