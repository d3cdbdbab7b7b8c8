/*
 * Declares how tax transactions and their components are created from a tax code, a lookup date,
 * an amount, a collected flag and foreign currency details. The overloads differ in the line or
 * transaction they tie the result to, if any, and in whether a quantity is passed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using System;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    internal interface ITaxTransactionBuilder
    {
        ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);
        ITaxTransaction CreateTaxTransaction(IBusinessEventLine businessEventLine, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);
        ITaxTransaction CreateTaxTransaction(ISaleOrderLineBase saleOrderLineBase, ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);
        /// <summary>
        /// Differs from the first overload only in taking no quantity.
        /// </summary>
        ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime lookupDate, decimal amount, bool amountIsExclusive, bool isCollected, IForeignCurrencyDetails foreignCurrencyDetails);
        /// <summary>
        /// Components take an amount already named tax exclusive, so they have no amountIsExclusive
        /// flag.
        /// </summary>
        ITaxTransactionComponent CreateTaxTransactionComponent(ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);
        ITaxTransactionComponent CreateTaxTransactionComponent(ISAPITaxTransaction taxTransaction, ITaxCode taxCode, DateTime lookupDate, decimal taxExclusiveAmount, bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);
    }
}
