/*
 * Wraps a predicate expression supplied by the caller as a criterion, so any condition can join a
 * journal transaction query next to the fixed criteria.
 */
using System;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// A condition given as a predicate on the journal transaction.
    /// </summary>
    public class JournalTransactionCriterion : JournalTransactionCriterionBase
    {
        private readonly Expression<Func<Entities.JournalTransaction, bool>> _predicate;

        public JournalTransactionCriterion(Expression<Func<Entities.JournalTransaction, bool>> predicate)
        {
            _predicate = predicate;
        }

        /// <summary>
        /// Each read returns the stored expression unchanged.
        /// </summary>
        public override Expression<Func<Entities.JournalTransaction, bool>> Predicate => _predicate;
    }
}
