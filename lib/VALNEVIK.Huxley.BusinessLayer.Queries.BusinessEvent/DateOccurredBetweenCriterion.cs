/*
 * Matches any business event whose DateOccurred lies in a closed range, with both ends included.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The events dated from the first date to the second, both included.</summary>
    public class DateOccurredBetweenCriterion : IQueryCriterion<IBusinessEventBase>
    {
        private readonly DateTime _from;
        private readonly DateTime _to;

        public DateOccurredBetweenCriterion(DateTime from, DateTime to)
        {
            _from = from;
            _to = to;
        }

        public bool IsMatch(IDataSession ds, IBusinessEventBase item)
        {
            // Compares full DateTime values, including time of day. If _to is at midnight, an
            // event later that same day falls outside. If _from is after _to, nothing matches.
            return item.DateOccurred >= _from && item.DateOccurred <= _to;
        }
    }
}
