/*
 * Splits a tax-inclusive amount for a consolidated tax code that has a threshold-type child. The
 * threshold child taxes only the part above its threshold, while the other children tax the whole
 * amount. The builder first tries the other children's rate alone. If the result passes the
 * threshold, it solves for both rates together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;
using VALNEVIK.Huxley.Utilities;
using System;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Transaction builder for Calculates consolidated tax codes that contain threshold tax codes
    /// </summary>
    [RegisterTaxTransactionBuilder("ConsolidatedThreshold")]
    public class ConsolidatedThresholdTaxTransactionBuilder : BaseConsolidatedTaxTransactionBuilder
    {
        public ConsolidatedThresholdTaxTransactionBuilder(ICompanyFile companyFile) : base(companyFile) { }

        /// <summary>
        /// Not supported by this consolidated builder, as by its sibling builders.
        /// </summary>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Calculates consolidated tax codes that contain threshold tax codes
        /// </summary>
        /// <param name="consolidatedTaxCode">The consolidated tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="inclusiveAmount">The inclusive amount.</param>
        /// <param name="quantity">The quantity.</param>
        /// <returns></returns>
        protected override decimal GetTaxExclusive(ITaxCode consolidatedTaxCode, DateTime lookupDate, decimal inclusiveAmount, decimal quantity)
        {
            // The amount is worked per unit. A zero quantity is treated as a single unit so there
            // is no division by zero.
            var taxFreeValue = quantity != decimal.Zero ? (inclusiveAmount / quantity) : inclusiveAmount;
            // Import-duty and threshold children are left out of this combined rate. The threshold
            // child's own rate is read separately below and divided by 100 to make a fraction.
            var nonThresholdRate = this.GetConsolidatedRateExcludingTaxTypes(consolidatedTaxCode, lookupDate, TaxCodeType.ImportDuty, TaxCodeType.Threshold);
            var thresholdTaxCode = this.GetConsolidatedTaxType(consolidatedTaxCode, TaxCodeType.Threshold);
            var thresholdRate = (decimal)thresholdTaxCode.Rate / 100M;

            // The threshold is made exclusive of the threshold code's ThresholdRate, so it is on
            // the same basis as the exclusive amount it is compared with.
            var thresholdValue = GetTaxExclusiveThreshold(thresholdTaxCode);
            decimal taxExclusiveValue;

            // If the exclusive amount at the non-threshold rate alone does not exceed the
            // threshold, the threshold tax is zero and that amount is the result.
            if (!(thresholdValue < RoundingUtility.Abs(new ProportionalCalculator(nonThresholdRate, 0).GetTaxExclusiveAmount(taxFreeValue))))
            {
                taxExclusiveValue =
                    new ProportionalCalculator(nonThresholdRate, 0).GetTaxExclusiveAmount(taxFreeValue);
            }
            else
            {
                // The threshold takes the amount's sign, so the threshold term below has the
                // correct sign for negative amounts.
                thresholdValue = (taxFreeValue < 0) ? (-thresholdValue) : thresholdValue;

                var thresholdCalculator = new ProportionalCalculator(thresholdRate, 0);
                // From inclusive = E(1 + n) + t(E − T), we get E = (inclusive + tT) / (1 + n + t).
                // This line adds tT and the next line divides. With n = 0.1, t = 0.25, T = 1000
                // and inclusive 2000, E = 2250 / 1.35 = 1666.67.
                var taxExcSaleValue = taxFreeValue + thresholdCalculator.CalculateTax(thresholdValue);
                taxExclusiveValue =
                  new ProportionalCalculator(thresholdRate + nonThresholdRate, 0)
                      .GetTaxExclusiveAmount(taxExcSaleValue);
            }
            return taxExclusiveValue;
        }

        /// <summary>
        /// Gets the tax exclusive threshold.
        /// </summary>
        /// <param name="thresholdTaxCode">The threshold tax code.</param>
        /// <returns></returns>
        private static decimal GetTaxExclusiveThreshold(ITaxCode thresholdTaxCode)
        {
            return new ProportionalCalculator(thresholdTaxCode.ThresholdRate / 100, 0).GetTaxExclusiveAmount(thresholdTaxCode.Threshold);
        }

        /// <summary>
        /// Gets the consolidated tax type.
        /// </summary>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="taxType">Type of the tax.</param>
        /// <returns></returns>
        private ISAPITaxCode GetConsolidatedTaxType(ITaxCode taxCode, TaxCodeType taxType)
        {
            // Returns the first child of the requested type. A code that is not consolidated, or
            // has no such child, gives null.
            if (taxCode.CodeType == TaxCodeType.Consolidated)
            {
                var childCodes = taxCode.ChildrenCalculationCollection;
                foreach (var childCode in childCodes)
                {
                    if (childCode.CodeType == taxType)
                        return (ISAPITaxCode)childCode;
                }
            }
            return null;
        }
    }
}
