/*
 * Matches any object whose Year and Month properties fall in an inclusive month range. Each year
 * and month is packed into one number, year × 100 + month, and the bounds are compared as
 * integers.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// Monthly registers (records with a Year and a Month) from one month to another, both included.
    /// </summary>
    public class RegistersBetweenDateRangeCriterion : IQueryCriterion<object>
    {
        /// <summary>
        /// Packed as year*100+month: 2023 and 7 give 202307. Any later month, even in a later year,
        /// gives a larger number while months stay between 0 and 99.
        /// </summary>
        private readonly int _from;
        private readonly int _to;

        public RegistersBetweenDateRangeCriterion(int yearFrom, int monthFrom, int yearTo, int monthTo)
        {
            _from = yearFrom * 100 + monthFrom;
            _to = yearTo * 100 + monthTo;
        }

        /// <summary>
        /// Casts each month to its enum value, so that value must be the month number for the
        /// packed bounds to line up.
        /// </summary>
        public RegistersBetweenDateRangeCriterion(int yearFrom, VALNEVIK.Huxley.API.Enums.MonthsOfYear monthFrom, int yearTo, VALNEVIK.Huxley.API.Enums.MonthsOfYear monthTo)
            : this(yearFrom, (int)monthFrom, yearTo, (int)monthTo)
        {
        }

        /// <summary>
        /// Ignores the data session and reads Year and Month by reflection. An item without either
        /// public property makes GetProperty return null, and the following call then throws.
        /// </summary>
        public bool IsMatch(IDataSession ds, object item)
        {
            var type = item.GetType();
            // Trace: Year 2024 and Month 3 give 202403, which matches a range built from (2023, 7)
            // to (2024, 6), that is 202307 to 202406, both ends included.
            var period = Convert.ToInt32(type.GetProperty("Year").GetValue(item)) * 100 + Convert.ToInt32(type.GetProperty("Month").GetValue(item));
            return period >= _from && period <= _to;
        }
    }
}
