using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.Tax.Factories;
using VALNEVIK.Huxley.Services.Tax.TaxCalculation;
using System;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
	/// <summary>
	/// Base class for tax transaction builder
	/// </summary>
	public abstract class BaseTaxTransactionBuilder : ITaxTransactionBuilder
	{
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
        public abstract ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);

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
        /// <returns>A new instance of ITaxTransactionComponent if it is not null, else null.</returns>
        public abstract ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);

        protected BaseTaxTransactionBuilder(ICompanyFile companyFile)
        {
            // The as cast leaves CompanyFile null when the given file does not implement
            // ISAPICompanyFile.
            CompanyFile = companyFile as ISAPICompanyFile;
        }

        /// <summary>
        /// Only the constructor assigns this, so the company file stays fixed for the builder's
        /// lifetime.
        /// </summary>
        protected ISAPICompanyFile CompanyFile { get; private set; }

        /// <summary>
        /// Creates an instance of the ITaxTransaction containing ITaxTransactionComponents in the Component collection that is related to
        /// the giving amount.
        /// </summary>
        /// <param name="taxCode">The tax code for the tax calculation.</param>
        /// <param name="lookupDate">The lookup rate date that is used by the Component tax codes.</param>
        /// <param name="amount">The amount to use for the tax calculation.</param>
        /// <param name="amountIsExclusive">True if the amount is exclusive, else false.</param>
        /// <param name="isCollected">True if the tax transaction is collected, else false.</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>An ITaxTransaction expose all the Component that contain the result of the tax calculation.</returns>
        public ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // A quantity of 1 treats the amount as a single unit, so the component tax is not
            // scaled.
            return CreateTaxTransaction(taxCode, lookupDate, amount, amountIsExclusive, isCollected, 1, foreignCurrencyDetails);
        }

        /// <summary>
        /// Creates an instance of the ITaxTransaction containing ITaxTransactionComponents in the Component collection that is related to
        /// the giving amount.
        /// </summary>
        /// <param name="taxCode">The tax code for the tax calculation.</param>
        /// <param name="lookupDate">The lookup rate date that is used by the Component tax codes.</param>
        /// <param name="amount">The amount to use for the tax calculation.</param>
        /// <param name="amountIsExclusive">True if the amount is exclusive, else false.</param>
        /// <param name="isCollected">True if the tax transaction is collected, else false.</param>
        /// <param name="quantity">Normally this will be 1. It parameter only to cater for the public function.</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>An ITaxTransaction expose all the Component that contain the result of the tax calculation.</returns>
        public virtual ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            ISAPITaxTransaction taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);

            // Inclusive amounts are converted to a per-unit tax-exclusive amount. Exclusive
            // amounts pass through unchanged and are not divided by quantity.
            decimal taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            // This path attaches the transaction to no line, so no aggregate root is set on the
            // transaction or the component.
            ITaxTransactionComponent result = CreateTaxTransactionComponent(taxCode
                                                                            , lookupDate 
                                                                            , taxExclusiveAmount
                                                                            , isCollected
                                                                            , quantity
                                                                            , foreignCurrencyDetails);
            // A null result leaves the transaction with no components rather than failing.
            if (result != null)
            {
                //Note: Rate is now populated in CreateTaxTransactionComponent
                taxTransaction.Component.Add((ISAPITaxTransactionComponent)result);
            }

            return taxTransaction;
        }

        /// <summary>
        /// Creates the tax transaction from the businessEventLine, taxCode and other input parameters. The taxCode
        /// will be use to determine what tax transaction type to create. If a GST tax code is pass in, then
        /// HuxleyGSTModuleBehaviourProvider will invoke the GSTTaxTransactionBuilder. The result is then attach
        /// to the giving businessEventLine.
        /// </summary>
        /// <param name="businessEventLine">The business event line.</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="amountIsExclusive">True if amount is exclusive.</param>
        /// <param name="isCollected">True if collected</param>
        /// <param name="quantity">Normally this is 1, for item this can be the quantity sold.</param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns>An interface ITaxTransaction contain the result of the tax calculation.</returns>
        /// <exception cref="System.NullReferenceException">Thrown if caller did not attache SaleEventLineBase to the businessEventLine.</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if taxCode is null.</exception>
        public virtual ITaxTransaction CreateTaxTransaction(IBusinessEventLine businessEventLine, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity = 1.0m, IForeignCurrencyDetails foreignCurrencyDetails = null)
        {
	        if (businessEventLine == null)
	        {
		        throw new ArgumentNullException(nameof(businessEventLine));
	        }
	        
            ISAPITaxTransaction taxTransaction;

            taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);

            // Hard cast: a line that is not an ISAPISaleEventFinancialLine throws
            // InvalidCastException here.
            var saleEventFinancialLine = (ISAPISaleEventFinancialLine)businessEventLine;
            // The transaction is attached and its aggregate root set before the component is
            // created. The component copies that root when it is added, as in
            // BasicProportionalTaxTransactionBuilder.
            saleEventFinancialLine.TaxTransaction = taxTransaction;

            ((TaxTransaction)saleEventFinancialLine.TaxTransaction).SetAggregateRoot(((SaleEventFinancialLine)saleEventFinancialLine).Parent);

            decimal taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            // The builder adds the component to the transaction itself, so the returned component
            // is not needed here.
            CreateTaxTransactionComponent(taxTransaction, taxCode, lookupDate, taxExclusiveAmount, isCollected, quantity, foreignCurrencyDetails);

            return taxTransaction;
        }

        /// <summary>
        /// Creates the tax transaction.
        /// </summary>
        /// <param name="saleOrderLineBase">The sale order line base.</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="amountIsExclusive">if set to <c>true</c> [amount is exclusive].</param>
        /// <param name="isCollected">if set to <c>true</c> [is collected].</param>
        /// <param name="quantity"> </param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// </exception>
        public virtual ITaxTransaction CreateTaxTransaction(ISaleOrderLineBase saleOrderLineBase, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity = 1,  IForeignCurrencyDetails foreignCurrencyDetails = null)
        {
            if (saleOrderLineBase == null)
            {
                throw new ArgumentNullException(nameof(saleOrderLineBase));
            }

            var taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);

            var saleOrderFinancialLine = (ISAPISaleOrderFinancialLine)saleOrderLineBase;
            // Same order as the event line overload: attach the transaction and set its root
            // before a component copies that root.
            saleOrderFinancialLine.TaxTransaction = taxTransaction;

            ((TaxTransaction)saleOrderFinancialLine.TaxTransaction).SetAggregateRoot(((SaleOrderFinancialLine)saleOrderFinancialLine).Parent);

            var taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);
            CreateTaxTransactionComponent(taxTransaction, taxCode, lookupDate, taxExclusiveAmount, isCollected, quantity, foreignCurrencyDetails);

            return taxTransaction;
        }

        /// <summary>
        /// Creates the tax transaction.
        /// </summary>
        /// <param name="saleQuoteLineBase">The sale quote line base.</param>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="amountIsExclusive">if set to <c>true</c> [amount is exclusive].</param>
        /// <param name="isCollected">if set to <c>true</c> [is collected].</param>
        /// <param name="quantity"> </param>
        /// <param name="foreignCurrencyDetails">IF foreign currency or exchange rate used, will contain the foreign currency details</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// </exception>
        public virtual ITaxTransaction CreateTaxTransaction(ISaleQuoteLineBase saleQuoteLineBase, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity = 1, IForeignCurrencyDetails foreignCurrencyDetails = null)
        {
            if (saleQuoteLineBase == null)
            {
                throw new ArgumentNullException(nameof(saleQuoteLineBase));
            }

            var taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);

            var saleQuoteFinancialLine = (ISAPISaleQuoteFinancialLine)saleQuoteLineBase;
            // Same order as the event line overload: attach the transaction and set its root
            // before a component copies that root.
            saleQuoteFinancialLine.TaxTransaction = taxTransaction;
            ((TaxTransaction)saleQuoteFinancialLine.TaxTransaction).SetAggregateRoot(((SaleQuoteFinancialLine)saleQuoteFinancialLine).Parent);

            var taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);
            CreateTaxTransactionComponent(taxTransaction, taxCode, lookupDate, taxExclusiveAmount, isCollected, quantity, foreignCurrencyDetails);

            return taxTransaction;
        }

        /// <summary>
        /// Gets the tax exclusive taken from the tax inclusive.
        /// </summary>
        /// <param name="taxCode">The tax code.</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="inclusiveAmount">The inclusive amount.</param>
        /// <param name="quantity">The quantity of the item or service</param>
        /// <returns>A decimal value of the GST excluding amount.</returns>
        protected virtual decimal GetTaxExclusive(ITaxCode taxCode, DateTime lookupDate, decimal inclusiveAmount, decimal quantity)
        {
            // The rate is a percentage with the withholding sign applied, so 10 becomes 0.10 and a
            // withholding 10 becomes -0.10.
            ProportionalCalculator taxCalculator = new ProportionalCalculator(
                GetTaxRateWithSign((ISAPITaxCode)taxCode, lookupDate) / 100,
                0);

            // A quantity of 0 is treated like 1, so there is no DivideByZeroException. Otherwise
            // the amount is per unit: 110 over quantity 2 gives an inclusive 55.
            decimal amountToUse = quantity != 0 ? inclusiveAmount / quantity : inclusiveAmount;

            return taxCalculator.GetTaxExclusiveAmount(amountToUse);
        }

		/// <summary>
		/// Gets the tax rate with sign.
		/// </summary>
		/// <param name="taxCode">The tax code.</param>
		/// <param name="lookupDate">The lookup date.</param>
		/// <returns>Returns a decimal of the tax rate with sign.</returns>
		protected static decimal GetTaxRateWithSign(ISAPITaxCode taxCode, DateTime lookupDate)
		{
			// Withholding codes return the negated rate for the date, so they reduce a
			// consolidated total instead of adding to it.
			return !taxCode.IsWithholding ? taxCode.GetRateByDateTime(lookupDate) : -taxCode.GetRateByDateTime(lookupDate);
		}

        /// <summary>
        /// Get a new instance of ISAPITaxTransaction
        /// </summary>
        /// <param name="lookupDate">The lookup date use by the Component.</param>
        /// <param name="isCollected">True is collected, else false.</param>
        /// <param name="taxCode">The TaxCode</param>
        /// <returns>ISAPITaxTransaction</returns>
        protected ISAPITaxTransaction GetNewTaxTransaction(DateTime lookupDate, bool isCollected, ITaxCode taxCode)
        {
            // taxCode must be non-null, because its Id links the transaction to the code. The
            // transaction starts with no components.
            return new TaxTransaction
                   {
                       IsCollected = isCollected
                       , Date = lookupDate
                       , TaxCodeId = taxCode.Id
                   };
        }

        /// <summary>
        /// Get a new instance of a ISAPITaxTransactionComponent related to the type use by the class.
        /// </summary>
        /// <param name="taxCode">The tax code for the component item.</param>
        /// <param name="isCollected">True if collected.</param>
        /// <returns>ISAPITaxTransactionComponent.</returns>
        protected ISAPITaxTransactionComponent GetNewTaxTransactionComponent(ITaxCode taxCode, bool isCollected)
        {
            // A new factory is created on each call, bound to this builder's CompanyFile. Callers
            // check the result for null.
            TaxTransactionComponentFactory componentFactory = new TaxTransactionComponentFactory(CompanyFile);

            return componentFactory.CreateTaxTransactionComponent(taxCode, isCollected);
        }
    }
}
