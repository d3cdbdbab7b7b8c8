/*
 * Collects predicate expressions from criteria and applies them to a queryable of journal
 * transactions as successive Where calls, so the conditions combine with AND. Each criterion's
 * Predicate is read once, when it is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// Conditions that journal transactions must all meet (each one, or its negation).
    /// </summary>
    public class JournalTransactionQuery
    {
        private readonly List<Expression<Func<Entities.JournalTransaction, bool>>> _predicates =
            new List<Expression<Func<Entities.JournalTransaction, bool>>>();

        public void Add(JournalTransactionCriterionBase criterion)
        {
            _predicates.Add(criterion.Predicate);
        }

        public void AddNot(JournalTransactionCriterionBase criterion)
        {
            var predicate = criterion.Predicate;
            // The negated body keeps the criterion's own parameter, so its references to jt stay
            // bound.
            _predicates.Add(Expression.Lambda<Func<Entities.JournalTransaction, bool>>(Expression.Not(predicate.Body), predicate.Parameters));
        }

        public IQueryable<Entities.JournalTransaction> Apply(IQueryable<Entities.JournalTransaction> transactions)
        {
            // With no predicates added, the input comes back unchanged.
            return _predicates.Aggregate(transactions, (current, predicate) => current.Where(predicate));
        }
    }
}
