/*
 * Applies a flat rate only to the part of an amount whose magnitude exceeds a threshold. It also
 * inverts that rule to split a tax-inclusive amount into its exclusive part and its tax, treating
 * negative amounts the same way with the sign reversed.
 */
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Tax.TaxCalculation
{
    /// <summary>
    /// Proportional Tax Calculator
    /// </summary>
    public class ProportionalCalculator : BaseTaxCalculator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProportionalCalculator" /> class.
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <param name="threshold">The tax exclusive threshold.</param>
        public ProportionalCalculator(decimal rate, decimal threshold)
            : base(rate, threshold)
        { }

        /// <summary>
        /// Calculates the tax amount.
        /// </summary>
        /// <param name="taxExclusiveAmount">The TaxFree amount.</param>
        /// <returns></returns>
        public override decimal CalculateTax(decimal taxExclusiveAmount)
        {
            var adjustedValue = 0M;
            // Only the excess over the threshold is taxed, measured toward zero for either sign.
            // With rate 0.1 and threshold 100, an amount of 150 gives 50 × 0.1 = 5, -150 gives -5,
            // and 80 gives 0.
            if (RoundingUtility.Abs(taxExclusiveAmount) > Threshold)
            {
                adjustedValue = taxExclusiveAmount < 0.0M ? (taxExclusiveAmount + Threshold) : (taxExclusiveAmount - Threshold);
            }

            adjustedValue = (adjustedValue * Rate);
            return adjustedValue;
        }

        /// <summary>
        /// Gets the tax amount from an inclusive amount.
        /// </summary>
        /// <param name="taxInclusiveAmount">The TaxInc amount.</param>
        /// <returns></returns>
        public override decimal GetTaxAmount(decimal taxInclusiveAmount)
        {
            return taxInclusiveAmount - GetTaxExclusiveAmount(taxInclusiveAmount);
        }

        /// <summary>
        /// Gets the tax exclusive amount.
        /// </summary>
        /// <param name="taxInclusiveAmount">The TaxInc amount.</param>
        /// <returns></returns>
        public override decimal GetTaxExclusiveAmount(decimal taxInclusiveAmount)
        {
            // An amount at or under the threshold carries no tax, so it is already tax-exclusive.
            if (RoundingUtility.Abs(taxInclusiveAmount) <= Threshold)
            {
                return taxInclusiveAmount;
            }

            // This solves E + Rate × (E − Threshold) = inclusive for E, which gives (inclusive +
            // Threshold × Rate) / (1 + Rate). With rate 0.1 and threshold 100, an inclusive 155
            // gives 165 / 1.1 = 150, and CalculateTax turns 150 back into 5 of tax.
            return taxInclusiveAmount < 0.0M ? (taxInclusiveAmount - Threshold * Rate) / (1 + Rate) : (taxInclusiveAmount + Threshold * Rate) / (1 + Rate);
        }
    }
}
