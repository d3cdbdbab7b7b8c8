using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;
using System;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Provide methods to build a tax transaction containing a list of Components of the ConsolidatedPostEvent type of
    /// tax components.
    /// </summary>
    /// <seealso cref="BaseTaxTransactionBuilder" />
    [RegisterTaxTransactionBuilder(Constants.Key.TaxTransactionBuilderKey.ConsolidatedPostEvent)]
    public class ConsolidatedPostEventTaxTransactionBuilder : BaseConsolidatedTaxTransactionBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConsolidatedPostEventTaxTransactionBuilder"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        public ConsolidatedPostEventTaxTransactionBuilder(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// NonTaxable children are left out of the combined rate. For example, a taxable child of
        /// 10 and a NonTaxable child of 5 give 0.10.
        /// </summary>
        protected override decimal GetTaxExclusive(ITaxCode consolidatedTaxCode, DateTime rateLookupDate,
            decimal inclusiveAmount, decimal quantity)
        {
            //ignore tax exempt code when calculating the tax exclusive amount
            var excludeTaxTypes = new TaxCodeType[] {TaxCodeType.NonTaxable};
            var consolidatedRateExcludingTaxType =
                GetConsolidatedRateExcludingTaxTypes(consolidatedTaxCode, rateLookupDate, excludeTaxTypes);

            ProportionalCalculator taxCalculator = new ProportionalCalculator(consolidatedRateExcludingTaxType, 0);

            // A quantity of 0 is treated as 1. Otherwise the result is per unit.
            decimal amountToUse = quantity != 0 ? inclusiveAmount / quantity : inclusiveAmount;
            return taxCalculator.GetTaxExclusiveAmount(amountToUse);
        }

        /// <summary>
        /// This method is not supported by the class by design.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Thrown is operation is not supported.</exception>
        public override ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // The consolidated line overloads never call this method. The single-code overload
            // inherited from BaseConsolidatedTaxTransactionBuilder also throws.
            throw new NotSupportedException();
        }
    }
}
