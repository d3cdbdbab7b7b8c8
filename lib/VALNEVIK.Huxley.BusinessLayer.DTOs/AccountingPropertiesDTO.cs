/*
 * Holds the accounting properties as plain settable values, outside any data session, under the
 * same contract as the stored entity. The start of the financial year is not held: it is worked
 * out from the other values.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.DTOs
{
    /// <summary>
    /// A detached copy of the accounting properties.
    /// </summary>
    public class AccountingPropertiesDTO : IIntAccountingProperties
    {
        public DateTime ConvertDate { get; set; }

        public int CurrentFiscalYear { get; set; }

        public int LastFiscalMonth { get; set; }

        public int NumberPeriods { get; set; }

        public DateTime? LastRolloverDate { get; set; }

        public DateTime? RolloverReversalDate { get; set; }

        public int ChangeCtr { get; set; }

        /// <summary>
        /// Worked out on each read: fiscal year 2024 ending in month 6 gives 1 July 2023, and a
        /// month outside 1 to 12 gives DateTime.MinValue.
        /// </summary>
        public DateTime StartOfFinancialYear => AccountingPropertiesCalendar.StartOfFinancialYear(CurrentFiscalYear, LastFiscalMonth);
    }
}
