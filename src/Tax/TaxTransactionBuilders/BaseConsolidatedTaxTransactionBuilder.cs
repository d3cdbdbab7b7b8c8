/*
 * Builds tax transactions for consolidated tax codes, whose tax is the collection of components
 * calculated by each child tax code. Every public entry point follows the same path. It creates an
 * empty transaction, converts an inclusive amount to a tax-exclusive one, and asks the factory for
 * a builder that matches each child's calculation method. Each non-null component is then added to
 * the transaction. The overloads for business event, sale order and sale quote lines also attach
 * the transaction to the line and its parent before adding components, and they reject lines that
 * are not financial lines. A helper sums the signed child rates into a fraction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// A base class that contains all the builder implementations for the basic consolidated tax types. Both the BasicConsolidated and ConsolidatedPostEvent can derive from it.
    /// </summary>
    /// <seealso cref="VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders.BaseTaxTransactionBuilder" />
    public abstract class BaseConsolidatedTaxTransactionBuilder : BaseTaxTransactionBuilder
    {
        /// <summary>
        /// Created once by the constructor and shared by every call on this instance; it maps each
        /// child tax code's calculation method to the builder that produces that child's component.
        /// </summary>
        private ITaxTransactionBuilderFactory _taxTransactionBuilderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseConsolidatedTaxTransactionBuilder"/> class.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        protected BaseConsolidatedTaxTransactionBuilder(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after the base constructor, so the factory is ready before any
            // CreateTaxTransaction call can use it.
            ConstructTaxTransactionBuilderFactory();
        }

        /// <summary>
        /// Constructs the tax transaction builder factory.
        /// </summary>
        private void ConstructTaxTransactionBuilderFactory()
        {
            _taxTransactionBuilderFactory = new TaxTransactionBuilderFactory();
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
        /// <returns>
        /// An ITaxTransaction expose all the Component that contain the result of the tax calculation.
        /// </returns>
        public override ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            ISAPITaxTransaction taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);
            // Every child component is calculated from this single tax-exclusive base, so an
            // inclusive amount is reduced once, here, using the consolidated code as a whole
            // rather than each child separately.
            decimal taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            // Each child receives the same tax-exclusive amount, so child taxes are not compounded
            // on one another; the order of components in the transaction follows the order of this
            // collection.
            foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
            {
                //Create the ITaxTransactionComponent from the different builder
                ITaxTransactionComponent result = _taxTransactionBuilderFactory.GetBuilder(childTaxCode.CalculationMethod, CompanyFile)
                    .CreateTaxTransactionComponent(childTaxCode
                                                   , lookupDate
                                                   , taxExclusiveAmount
                                                   , isCollected
                                                   , quantity
                                                   , foreignCurrencyDetails);
                // A builder may return null for a child that yields no component; such children
                // are skipped rather than added as empty entries.
                if (result != null)
                {
                    // The cast throws InvalidCastException if a child builder returns a component
                    // that does not implement ISAPITaxTransactionComponent.
                    taxTransaction.Component.Add((ISAPITaxTransactionComponent)result);
                }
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
        public override ITaxTransaction CreateTaxTransaction(IBusinessEventLine businessEventLine, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            ISAPITaxTransaction taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);
            decimal taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            // The as cast yields null for any line that is not a sale event financial line, which
            // sends control to the else branch below.
            ISAPISaleEventFinancialLine saleEventFinancialLine = businessEventLine as ISAPISaleEventFinancialLine;

            if (saleEventFinancialLine != null)
            {
                // The transaction is attached to the line, and its aggregate root is set to the
                // line's parent, before any components are built. Both casts to the concrete
                // TaxTransaction and SaleEventFinancialLine classes throw InvalidCastException for
                // other implementations of the interfaces.
                saleEventFinancialLine.TaxTransaction = taxTransaction;
                ((TaxTransaction)saleEventFinancialLine.TaxTransaction).SetAggregateRoot(((SaleEventFinancialLine)saleEventFinancialLine).Parent);

                foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
                {
                    //Create the ITaxTransactionComponent from the different builder
                    ITaxTransactionComponent result =
                        _taxTransactionBuilderFactory.GetBuilder(childTaxCode.CalculationMethod, CompanyFile)
                            .CreateTaxTransactionComponent(childTaxCode
                                                           , lookupDate
                                                           , taxExclusiveAmount
                                                           , isCollected
                                                           , quantity
                                                           , foreignCurrencyDetails);
                    if (result != null)
                    {
                        taxTransaction.Component.Add((ISAPITaxTransactionComponent)result);
                    }
                }
            }
            else
            {
                // This is raised after the transaction has already been created, but it is never
                // attached or returned, so a caller sees no partial result.
                throw new NotImplementedException("Could not add the tax transaction to this businessEventLine.");
            }
            return taxTransaction;
        }

        /// <summary>
        /// Sale order variant of the same flow: it attaches the transaction to an
        /// ISAPISaleOrderFinancialLine and its parent, then adds one component per child tax code.
        /// </summary>
        public override ITaxTransaction CreateTaxTransaction(ISaleOrderLineBase saleOrderLineBase, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);
            var taxExclusiveAmount = (amountIsExclusive) ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            if (saleOrderLineBase is ISAPISaleOrderFinancialLine saleOrderFinancialLine)
            {
                saleOrderFinancialLine.TaxTransaction = taxTransaction;
                ((TaxTransaction)saleOrderFinancialLine.TaxTransaction).SetAggregateRoot(((SaleOrderFinancialLine)saleOrderFinancialLine).Parent);

                // The lambda captures taxExclusiveAmount, lookupDate, quantity and the
                // transaction, so each child builds its component from the same base and adds it
                // to the same transaction.
                Action<ITaxCode> addComponent = childTaxCode =>
                {
                    //Create the ITaxTransactionComponent from the different builder
                    var result =
                        _taxTransactionBuilderFactory.GetBuilder((childTaxCode).CalculationMethod, CompanyFile)
                            .CreateTaxTransactionComponent(childTaxCode
                                                            , lookupDate
                                                            , taxExclusiveAmount
                                                            , isCollected
                                                            , quantity
                                                            , foreignCurrencyDetails);
                    if (result != null)
                    {
                        taxTransaction.Component.Add((ISAPITaxTransactionComponent)result);
                    }
                };

                // When the code has no children collection, no components are added, and the
                // transaction is still attached to the line and returned empty.
                if (taxCode.ChildrenCalculationCollection != null)
                {
                    foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
                    {
                        addComponent(childTaxCode);
                    }
                }
            }
            else
            {
    	        // Any order line that is not an ISAPISaleOrderFinancialLine is rejected; the
    	        // message text is shared with the other line overloads.
    	        throw new NotImplementedException("Could not add the tax transaction to this businessEventLine.");
            }

            return taxTransaction;
        }

        /// <summary>
        /// Sale quote variant: same steps as the sale order overload, with the transaction attached
        /// to an ISAPISaleQuoteFinancialLine and its parent.
        /// </summary>
        public override ITaxTransaction CreateTaxTransaction(ISaleQuoteLineBase saleQuoteLineBase, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails)
        {
            var taxTransaction = GetNewTaxTransaction(lookupDate, isCollected, taxCode);
            var taxExclusiveAmount = amountIsExclusive ? amount : GetTaxExclusive(taxCode, lookupDate, amount, quantity);

            if (saleQuoteLineBase is ISAPISaleQuoteFinancialLine saleQuoteFinancialLine)
            {
                saleQuoteFinancialLine.TaxTransaction = taxTransaction;
                ((TaxTransaction)saleQuoteFinancialLine.TaxTransaction).SetAggregateRoot(((SaleQuoteFinancialLine)saleQuoteFinancialLine).Parent);

                // Unlike the sale order overload, there is no null check here, so the children
                // collection must be present.
                foreach (var childTaxCode in taxCode.ChildrenCalculationCollection)
                {
                    //Create the ITaxTransactionComponent from the different builder
                    ITaxTransactionComponent result =
                        _taxTransactionBuilderFactory.GetBuilder(childTaxCode.CalculationMethod, CompanyFile)
                            .CreateTaxTransactionComponent(childTaxCode
                                                           , lookupDate
                                                           , taxExclusiveAmount
                                                           , isCollected
                                                           , quantity
                                                           , foreignCurrencyDetails);
                    if (result != null)
                    {
                        taxTransaction.Component.Add((ISAPITaxTransactionComponent)result);
                    }
                }
            }
            else
            {
	            // A quote line that is not an ISAPISaleQuoteFinancialLine is rejected before any
	            // component is built.
	            throw new NotImplementedException("Could not add the tax transaction to this businessEventLine.");
            }

            return taxTransaction;
        }

        /// <summary>
        /// This is not supported by this tax type by design.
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
            // A consolidated code has no component of its own; only its children produce
            // components. If the factory ever returned a consolidated builder for a child code,
            // the loops above would end here with this exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the consolidated rate for a consolidated tax code excluding tax types.
        /// </summary>
        /// <param name="taxCode">The consolidated tax code</param>
        /// <param name="lookupDate">The lookup date.</param>
        /// <param name="excludeTaxTypes">Array of tax code types to exclude (e.g. N-T, Tax Exempt)</param>
        /// <returns>
        /// A decimal value of the consolidated rate.
        /// </returns>
        protected decimal GetConsolidatedRateExcludingTaxTypes(ITaxCode taxCode, DateTime lookupDate, params TaxCodeType[] excludeTaxTypes)
        {
            // The sum starts at zero, so a code that is not Consolidated, or one whose children
            // are all excluded, yields a rate of 0.
            decimal consolidateRate = 0.0m;

            if (taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Cast throws InvalidCastException when enumeration reaches a child that does not
                // implement ISAPITaxCode; the cast is lazy, so the failure appears inside the
                // loop.
                var childTaxCodes = taxCode.ChildrenCalculationCollection.Cast<ISAPITaxCode>();

                foreach (var childTaxCode in childTaxCodes)
                {
                    // excludeTaxTypes is a params array, so calling with no types gives an empty
                    // array and every child is included.
                    if (!excludeTaxTypes.Contains(childTaxCode.CodeType))
                    {
                        // Signed rates are summed, so a child whose signed rate is negative
                        // reduces the consolidated rate instead of adding to it.
                        consolidateRate += GetTaxRateWithSign(childTaxCode, lookupDate);
                    }
                }
            }

            // Rates are summed as percentages and converted to a fraction here. For example,
            // children with rates 10 and 5 give 15 / 100 = 0.15. If the child with rate 5 has an
            // excluded type, the result is 10 / 100 = 0.10.
            return consolidateRate / 100;
        }
    }
}
