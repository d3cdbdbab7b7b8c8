using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Aspects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves everything that names the secondary account onto the primary when two accounts are combined: journal
    /// lines, event and template lines, events, items, job budgets, tax codes, settings and links (the balances,
    /// registers and budgets are moved by the account financial service).
    /// </summary>
    public class AccountReferencesCombiner : ICombineAccounts
    {
        public void CombineAccounts(IUnitOfWork uow, IAccountPair pair)
        {
            EntityReferences.Move((HuxleyDataContext)uow, "Account", pair.SecondaryAccountId, pair.PrimaryAccountId, "AccountId", "AccountRecordId");
        }
    }
}
