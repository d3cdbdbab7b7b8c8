/*
 * Handles a single tax code that taxes only the part of each unit's amount above a threshold.
 * GetTaxExclusive splits an inclusive amount. The CreateTaxTransactionComponent overloads build a
 * component holding the tax on an exclusive amount, and the second overload also adds it to a
 * transaction. Both paths use a threshold converted to a tax-exclusive value.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Transaction builder for Calculates proportional threshold tax codes
    /// </summary>
    [RegisterTaxTransactionBuilder("ProportionalThreshold")]
    public class ProportionalThresholdTaxTransactionBuilder : BaseTaxTransactionBuilder
    {
        public ProportionalThresholdTaxTransactionBuilder(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        /// <summary>
        /// Gets the amount excluding tax.
        /// </summary>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="inclusiveAmount">The amount.</param>
        /// <param name="quantity">The quantity.</param>
        protected override decimal GetTaxExclusive(ITaxCode taxCode, DateTime lookupDate, decimal inclusiveAmount, decimal quantity)
        {
            // Here the rate comes from GetTaxRateWithSign, while component creation below uses the
            // tax code's Rate directly.
            var proportionalCalculator =
                new ProportionalCalculator(GetTaxRateWithSign((ISAPITaxCode)taxCode, lookupDate) / 100, GetTaxExclusiveThreshold(taxCode));

            // The amount is worked per unit. A zero quantity is treated as a single unit so there
            // is no division by zero.
            var taxFreeValue = quantity != decimal.Zero ? (inclusiveAmount / quantity) : inclusiveAmount;
            return proportionalCalculator.GetTaxExclusiveAmount(taxFreeValue);
        }

        public override ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // When GetNewTaxTransactionComponent gives null, null is returned and no tax is
            // computed.
            var taxTransactionComponent = GetNewTaxTransactionComponent(taxCode, isCollected);
            if (taxTransactionComponent == null)
                return null;

            var thresholdValue = GetTaxExclusiveThreshold(taxCode);
            var proportionalCalculator = new ProportionalCalculator((decimal)(taxCode.Rate / 100), thresholdValue);
            // With a foreign currency id, the foreign amounts are set and the local values are
            // derived from them. Otherwise the local amounts are set directly.
            if ((foreignCurrencyDetails != null) && foreignCurrencyDetails.ForeignCurrencyId.HasValue)
            {
                // The threshold applies per unit, and the per-unit tax is then multiplied by
                // quantity while the basis stays per unit. For example, with Rate 10, an exclusive
                // threshold of 100, 150 per unit and a quantity of 3, the tax is 5 × 3 = 15.
                taxTransactionComponent.AmountForeign = proportionalCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                taxTransactionComponent.TaxBasisAmountForeign = taxExclusiveAmount;
                taxTransactionComponent.SetLocalValuesFromForeign(foreignCurrencyDetails);
            }
            else
            {
                taxTransactionComponent.Amount.Value = proportionalCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                taxTransactionComponent.TaxBasisAmount.Value = taxExclusiveAmount;
            }

            taxTransactionComponent.Rate = taxCode.Rate;
            // The component records the tax code's stated Threshold, not the exclusive value used
            // in the calculation.
            taxTransactionComponent.Threshold.Value = taxCode.Threshold;
            return taxTransactionComponent;
        }
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var taxComponent = CreateTaxTransactionComponent(taxCode, lookupDate, taxExclusiveAmount, isCollected, quantity, foreignCurrencyDetails);

            // The built component is added to the transaction's Component collection before it is
            // returned.
            taxTransaction.Component.Add(taxComponent as ISAPITaxTransactionComponent);
            return taxComponent;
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
    }
}
