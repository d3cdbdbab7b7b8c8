using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The company file's financial-year settings.
    /// </summary>
    public interface IAccountingProperties
    {
        DateTime ConvertDate { get; }

        int CurrentFiscalYear { get; }

        int LastFiscalMonth { get; }

        int NumberPeriods { get; }

        DateTime? LastRolloverDate { get; }

        DateTime? RolloverReversalDate { get; }

        /// <summary>
        /// The first day of the current financial year.
        /// </summary>
        DateTime StartOfFinancialYear { get; }
    }
}
