using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Provide methods to build a tax transaction containing a list of Components of the BasicProportional type of
    /// tax components.
    /// </summary>
    /// <seealso cref="VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders.BaseTaxTransactionBuilder" />
    [RegisterTaxTransactionBuilder(Constants.Key.TaxTransactionBuilderKey.BasicProportional)]
    internal class BasicProportionalTaxTransactionBuilder : BaseTaxTransactionBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicProportionalTaxTransactionBuilder"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public BasicProportionalTaxTransactionBuilder(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// Creates the tax transaction component using the data from the arguments.
        /// </summary>
        /// <param name="taxTransaction">The tax transaction.</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="taxExclusiveAmount">The tax exclusive amount.</param>
        /// <param name="isCollected">True if is collect.</param>
        /// <param name="quantity">The quantity of the item or service</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>
        /// A new instance of ITaxTransactionComponent if it is not null, else null.
        /// </returns>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // The component is built by the overload below, then attached to the given
            // transaction.
            ITaxTransactionComponent result = CreateTaxTransactionComponent(taxCode
                                                                            , lookupDate
                                                                            , taxExclusiveAmount
                                                                            , isCollected
                                                                            , quantity
                                                                            , foreignCurrencyDetails);
            // A null component leaves the transaction unchanged.
            if (result == null)
            {
                return null;
            }

            taxTransaction.Component.Add(result as ISAPITaxTransactionComponent);

	        ((TaxTransactionComponent)result).SetAggregateRoot(((TaxTransaction)taxTransaction).AggregateRoot);
	        return result;
        }

        /// <summary>
        /// Creates the tax transaction component using the data from the arguments.
        /// </summary>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="taxExclusiveAmount">The tax exclusive amount.</param>
        /// <param name="isCollected">True if is collect.</param>
        /// <param name="quantity">The quantity of the item or service</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>A new instance of ITaxTransactionComponent if it is not null, else null.</returns>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // Work out the Tax Transaction Component.
            var taxTransactionComponent = GetNewTaxTransactionComponent(taxCode, isCollected);

            // Null means no component for this code, and callers skip it.
            if (taxTransactionComponent == null)
            {
                return null;
            }

            // The rate is a percentage, so 10 becomes 0.10. taxCode.Rate is read directly, with no
            // withholding sign and no date lookup.
            ProportionalCalculator taxCalculator = new ProportionalCalculator(
                (decimal)taxCode.Rate / 100,
                0);

            //Create the tax transaction
            if (foreignCurrencyDetails != null && foreignCurrencyDetails.ForeignCurrencyId != null)
            {
                //Calculate amount based on the foreign
                taxTransactionComponent.AmountForeign = taxCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                // The amount is per-unit tax times quantity, e.g. 5 × 3 = 15, while the basis
                // amount below stays per unit.
                taxTransactionComponent.CalculatedTaxAmountForeign = taxTransactionComponent.AmountForeign;
                taxTransactionComponent.TaxBasisAmountForeign = taxExclusiveAmount;
                // Foreign values must be set before this call, because it derives the local
                // amounts from them.
                taxTransactionComponent.SetLocalValuesFromForeign(foreignCurrencyDetails);
            }
            else
            {
                //Calculte amount based on the Local
                taxTransactionComponent.Amount.Value = taxCalculator.CalculateTax(taxExclusiveAmount) * quantity;
                // CalculatedTaxAmount starts equal to Amount, per-unit tax times quantity. The
                // basis amount below stays per unit.
                taxTransactionComponent.CalculatedTaxAmount.Value = taxTransactionComponent.Amount.Value;
                taxTransactionComponent.TaxBasisAmount.Value = taxExclusiveAmount;
            }

            // Rate keeps its percentage form, not the divided-by-100 fraction used in the
            // calculation.
            taxTransactionComponent.Rate = taxCode.Rate;
            taxTransactionComponent.Threshold.Value = taxCode.Threshold;

            return taxTransactionComponent;
        }
    }
}
