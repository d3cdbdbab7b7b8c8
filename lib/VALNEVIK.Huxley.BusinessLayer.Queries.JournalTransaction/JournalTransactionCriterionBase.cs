using System;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// A condition on journal transactions, as a predicate the database can run.
    /// </summary>
    public abstract class JournalTransactionCriterionBase
    {
        public abstract Expression<Func<Entities.JournalTransaction, bool>> Predicate { get; }
    }
}
