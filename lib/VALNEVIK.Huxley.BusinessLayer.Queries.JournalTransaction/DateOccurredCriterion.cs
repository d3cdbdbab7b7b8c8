using System;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.JournalTransaction
{
    /// <summary>
    /// Transactions whose date compares with the given one (Equal, NotEqual, LessThanOrEqual...); a null
    /// date with Equal or NotEqual asks whether the transaction has a date at all.
    /// </summary>
    public class DateOccurredCriterion : JournalTransactionCriterionBase
    {
        private readonly ExpressionType _comparison;
        private readonly DateTime? _date;

        public DateOccurredCriterion(ExpressionType comparison, DateTime? date)
        {
            _comparison = comparison;
            _date = date;
        }

        public override Expression<Func<Entities.JournalTransaction, bool>> Predicate
        {
            get
            {
                var jt = Expression.Parameter(typeof(Entities.JournalTransaction), "jt");
                var body = Expression.MakeBinary(_comparison,
                    Expression.Property(jt, nameof(Entities.JournalTransaction.DateOccurred)),
                    Expression.Constant(_date, typeof(DateTime?)));
                return Expression.Lambda<Func<Entities.JournalTransaction, bool>>(body, jt);
            }
        }
    }
}
