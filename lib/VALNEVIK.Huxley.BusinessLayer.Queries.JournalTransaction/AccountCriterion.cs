using System;
using System.Linq;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// Transactions with a line on the account (no account: a line without one).
    /// </summary>
    public class AccountCriterion : JournalTransactionCriterionBase
    {
        private readonly int? _accountId;

        public AccountCriterion(int? accountId)
        {
            _accountId = accountId;
        }

        public override Expression<Func<Entities.JournalTransaction, bool>> Predicate
        {
            get
            {
                var accountId = _accountId;
                return jt => jt.JournalLine.Any(l => l.AccountRecordId == accountId);
            }
        }
    }
}
