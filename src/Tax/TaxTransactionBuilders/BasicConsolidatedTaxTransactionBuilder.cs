using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Provide methods to build a tax transaction containing a list of Components of the BasicConsolidated type of
    /// tax components.
    /// </summary>
    /// <seealso cref="VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders.BaseConsolidatedTaxTransactionBuilder" />
    [RegisterTaxTransactionBuilder(Constants.Key.TaxTransactionBuilderKey.BasicConsolidated)]
    internal class BasicConsolidatedTaxTransactionBuilder : BaseConsolidatedTaxTransactionBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicConsolidatedTaxTransactionBuilder"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public BasicConsolidatedTaxTransactionBuilder(ICompanyFile companyFile)
            : base(companyFile)
        {
            // This calls the class's own private method, which is empty. The base constructor has
            // already created the factory.
            ConstructTaxTransactionBuilderFactory();
        }

        /// <summary>
        /// Constructs the tax transaction builder factory.
        /// </summary>
        private void ConstructTaxTransactionBuilderFactory()
        {
            //Note: the factory is already created in the base class.
        }

        /// <summary>
        /// This method is not supported by the class by design.
        /// </summary>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="taxExclusiveAmount">The tax exclusive amount.</param>
        /// <param name="isCollected">True if collected.</param>
        /// <param name="quantity">The quantity of the item or service</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>An interface ITaxTransactionComponent contain the result of this operation if successful, else null.</returns>
        /// <exception cref="System.NotSupportedException">Thrown is operation is not supported.</exception>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method is not supported by the class by design.
        /// </summary>
        /// <param name="taxTransaction">The tax transaction.</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="taxExclusiveAmount">The tax exclusive amount.</param>
        /// <param name="isCollected">True if collected.</param>
        /// <param name="quantity">The quantity of the item or service</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>An interface ITaxTransactionComponent contain the result of this operation if successful, else null.</returns>
        /// <exception cref="System.NotSupportedException">Thrown is operation is not supported.</exception>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // The line overloads inherited from BaseConsolidatedTaxTransactionBuilder never call
            // this method. They hand each child to its own builder instead.
            throw new NotSupportedException();
        }

        protected override decimal GetTaxExclusive(ITaxCode taxCode, DateTime lookupDate, decimal inclusiveAmount, decimal quantity)
        {
            // Inclusive amounts are split by the combined rate of all children. For example,
            // children of 10 and 5 give 0.15, regardless of the consolidated code's own rate.
            ProportionalCalculator taxCalculator = new ProportionalCalculator(
                GetConsolidateRate(taxCode, lookupDate),
                0);

            // A quantity of 0 is treated as 1. Otherwise the exclusive amount is per unit.
            decimal amountToUse = quantity != 0 ? inclusiveAmount / quantity : inclusiveAmount;
            return taxCalculator.GetTaxExclusiveAmount(amountToUse);
        }

        /// <summary>
        /// This matches GetConsolidatedRateExcludingTaxTypes with nothing excluded. A
        /// non-consolidated code gives 0, and withholding children subtract their rate.
        /// </summary>
        protected decimal GetConsolidateRate(ITaxCode taxCode, DateTime rateDateTime)
        {
            decimal consolidateRate = 0.0m;
            if (taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Each child must implement ISAPITaxCode, or enumeration throws
                // InvalidCastException.
                var childTaxCodes = taxCode.ChildrenCalculationCollection.Cast<ISAPITaxCode>();

                foreach (var childTaxCode in childTaxCodes)
                {
                    consolidateRate += GetTaxRateWithSign(childTaxCode, rateDateTime);
                }
            }

	        return consolidateRate / 100;
        }
    }
}
