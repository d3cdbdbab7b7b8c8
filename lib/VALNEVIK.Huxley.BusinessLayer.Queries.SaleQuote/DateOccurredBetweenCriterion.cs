/*
 * Matches items whose DateOccurred property, read by reflection, lies between the two dates, both
 * ends included.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// The records dated from one date to another, both included.
    /// </summary>
    public class DateOccurredBetweenCriterion : IQueryCriterion<object>
    {
        private readonly DateTime _from;
        private readonly DateTime _to;

        public DateOccurredBetweenCriterion(DateTime from, DateTime to)
        {
            _from = from;
            _to = to;
        }

        public bool IsMatch(IDataSession ds, object item)
        {
            // A type with no DateOccurred property, or an item whose value is null, yields null,
            // so that item never matches.
            var dateOccurred = (DateTime?)item.GetType().GetProperty("DateOccurred")?.GetValue(item);
            // Times of day count: with to at midnight on the 31st, a record at 10:00 that day is
            // excluded.
            return dateOccurred.HasValue && dateOccurred.Value >= _from && dateOccurred.Value <= _to;
        }
    }
}
