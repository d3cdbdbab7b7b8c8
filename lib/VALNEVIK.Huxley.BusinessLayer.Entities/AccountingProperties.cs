/*
 * Maps the financial-year settings of a company file: fiscal year, last fiscal month, number of
 * periods, rollover dates and a change counter.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.DTOs;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The single row of a company file's financial-year settings.
    /// </summary>
    public class AccountingProperties : EntityBase, IIntAccountingProperties
    {
        public DateTime ConvertDate { get; set; }

        public int CurrentFiscalYear { get; set; }

        public int LastFiscalMonth { get; set; }

        public int NumberPeriods { get; set; }

        public DateTime? LastRolloverDate { get; set; }

        public DateTime? RolloverReversalDate { get; set; }

        public int ChangeCtr { get; set; }

        /// <summary>
        /// Not stored: it is worked out on each read, so it follows any change to CurrentFiscalYear
        /// or LastFiscalMonth at once, with DateTime.MinValue for values out of range.
        /// </summary>
        [NotMapped]
        public DateTime StartOfFinancialYear => AccountingPropertiesCalendar.StartOfFinancialYear(CurrentFiscalYear, LastFiscalMonth);
    }
}
