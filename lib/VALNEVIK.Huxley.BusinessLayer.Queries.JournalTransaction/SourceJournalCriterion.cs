/*
 * Filters journal transactions down to one source journal type, as an expression that the query
 * provider can translate.
 */
using System;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// Transactions of one journal (sales, purchases, banking...).
    /// </summary>
    public class SourceJournalCriterion : JournalTransactionCriterionBase
    {
        private readonly SourceJournalType _sourceJournalType;

        public SourceJournalCriterion(SourceJournalType sourceJournalType)
        {
            _sourceJournalType = sourceJournalType;
        }

        public override Expression<Func<Entities.JournalTransaction, bool>> Predicate
        {
            get
            {
                // The lambda captures this local, so the expression holds the enum value rather
                // than a reference to this criterion.
                var type = _sourceJournalType;
                return jt => jt.SourceJournalType == type;
            }
        }
    }
}
