/*
 * Holds a company file's business activity statement settings: GST and PAYG instalment rates and
 * amounts, the FBT instalment amount, reporting frequencies, the calculation method and option
 * choices, and flags for simplified accounting and FBT obligations. Clone returns a copy through
 * the base CloneAs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The business activity statement options of a company file (one record).
    /// </summary>
    public class BaslinkOptions : EntityBase, ISAPIBASLinkOptions
    {
        /// <summary>
        /// The rates are doubles while the instalment amounts are decimals, so any calculation that
        /// multiplies a rate by an amount must convert one of them first.
        /// </summary>
        public double GSTFreeSalesRate { get; set; }

        public double GSTFreePurchasesRate { get; set; }

        public decimal GSTInstalmentAmount { get; set; }

        public double PAYGInstalmentRate { get; set; }

        public decimal PAYGInstalmentAmount { get; set; }

        public decimal FBTInstalmentAmount { get; set; }

        public BASGSTReportinFreq GSTReportingFreq { get; set; }

        public BASCalcMethod GSTCalcMethod { get; set; }

        public bool IsSimplifiedAccountingMethod { get; set; }

        public BASGSTOption GSTOption { get; set; }

        public BASPAYGInstallmentRepFreq PAYGInstallmentRepFreq { get; set; }

        public BASPAYGInstalmentOption PAYGInstalmentOption { get; set; }

        public bool HasFBTObligations { get; set; }

        public ISAPIBASLinkOptions Clone()
        {
            return CloneAs<ISAPIBASLinkOptions>();
        }
    }
}
