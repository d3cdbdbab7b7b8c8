/*
 * Turns an optional business event id into a predicate on journal transactions; with a null id it
 * matches transactions whose BusinessEventID is null, since null equals null in C#.
 */
using System;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// Transactions of the business event (no id: transactions of no event).
    /// </summary>
    public class BusinessEventIdCriterion : JournalTransactionCriterionBase
    {
        private readonly int? _businessEventId;

        public BusinessEventIdCriterion(int? businessEventId)
        {
            _businessEventId = businessEventId;
        }

        public override Expression<Func<Entities.JournalTransaction, bool>> Predicate
        {
            get
            {
                // The lambda captures this local, so the expression holds the id value and not a
                // reference to the criterion.
                var id = _businessEventId;
                return jt => jt.BusinessEventID == id;
            }
        }
    }
}
