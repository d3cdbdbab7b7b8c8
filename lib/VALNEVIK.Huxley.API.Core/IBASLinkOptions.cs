/*
 * Declares the settable activity statement options of a company file: GST-free sales and purchase
 * rates, GST, PAYG and FBT instalment amounts, the PAYG instalment rate, the GST and PAYG
 * frequencies and options, the GST calculation method, and whether FBT obligations apply.
 */
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The options a company file keeps for its business activity statements: GST-free rates and instalments.
    /// </summary>
    public interface IBASLinkOptions : IDomainObject
    {
        /// <summary>
        /// Rates are double while money amounts are decimal, so multiplying a rate by an amount
        /// needs an explicit cast.
        /// </summary>
        double GSTFreeSalesRate { get; set; }

        double GSTFreePurchasesRate { get; set; }

        decimal GSTInstalmentAmount { get; set; }

        double PAYGInstalmentRate { get; set; }

        decimal PAYGInstalmentAmount { get; set; }

        decimal FBTInstalmentAmount { get; set; }

        BASGSTReportinFreq GSTReportingFreq { get; set; }

        BASCalcMethod GSTCalcMethod { get; set; }

        bool IsSimplifiedAccountingMethod { get; set; }

        BASGSTOption GSTOption { get; set; }

        BASPAYGInstallmentRepFreq PAYGInstallmentRepFreq { get; set; }

        BASPAYGInstalmentOption PAYGInstalmentOption { get; set; }

        bool HasFBTObligations { get; set; }
    }
}
