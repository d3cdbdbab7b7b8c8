/*
 * Builds tax components for proportional tax codes, working tax out on the amount as given and
 * adding it on top. The first CreateTaxTransactionComponent fills a component from the code's
 * percentage rate and the quantity, in foreign or local currency. The second overload also
 * attaches the component to a transaction.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Transaction builder for Calculates proportional tax codes
    /// </summary>
    [RegisterTaxTransactionBuilder("PostEventProportional")]
    public class PostEventProportionalTaxTransactionBuilder : BaseTaxTransactionBuilder
    {
        public PostEventProportionalTaxTransactionBuilder(ICompanyFile companyFile)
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
            // No tax is backed out here: the amount passed in is treated as already tax-exclusive.
            return inclusiveAmount;
        }

        public override ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var taxTransactionComponent = GetNewTaxTransactionComponent(taxCode, isCollected);

            // A null component from the base class ends the build, and both overloads pass that
            // null on.
            if (taxTransactionComponent == null)
                return null;

            // The rate is stored as a percentage, so 10 becomes 0.10, with a zero threshold.
            var proportionalCalculator = new ProportionalCalculator((decimal)taxCode.Rate / 100, 0);

            if ((foreignCurrencyDetails != null) && foreignCurrencyDetails.ForeignCurrencyId.HasValue)
            {
                // Tax on the amount is multiplied by quantity, e.g. tax 2.50 and quantity 4 give
                // 10.00, while the basis keeps the amount as passed, not multiplied.
                taxTransactionComponent.AmountForeign = proportionalCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                taxTransactionComponent.CalculatedTaxAmountForeign = taxTransactionComponent.AmountForeign;
                taxTransactionComponent.TaxBasisAmountForeign = taxExclusiveAmount;
                // Local amounts are derived from the foreign ones just set, so those assignments
                // must come first.
                taxTransactionComponent.SetLocalValuesFromForeign(foreignCurrencyDetails);
            }
            else
            {
                taxTransactionComponent.Amount.Value = proportionalCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                taxTransactionComponent.CalculatedTaxAmount.Value = taxTransactionComponent.Amount.Value;
                taxTransactionComponent.TaxBasisAmount.Value = taxExclusiveAmount;
            }

            taxTransactionComponent.Rate = taxCode.Rate;
            // Rate and threshold are copied from the tax code as they are, not as the scaled
            // fraction or zero used in the calculation.
            taxTransactionComponent.Threshold.Value = taxCode.Threshold;
            return taxTransactionComponent;
        }
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var taxComponent = CreateTaxTransactionComponent(taxCode, lookupDate, taxExclusiveAmount, isCollected, quantity, foreignCurrencyDetails);
            if (taxComponent == null)
                return null;

            // Reached only when a non-null component was built, so a failed build leaves the
            // transaction unchanged.
            taxTransaction.Component.Add(taxComponent as ISAPITaxTransactionComponent);
            return taxComponent;
        }
    }
}
