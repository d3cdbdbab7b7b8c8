/*
 * Each method returns an ITaxTransaction for a tax code at a date, with a collected flag and
 * foreign currency details. The first two work from a single value. The rest take the
 * transaction's lines as LineData, with lineNo picking the current line. The line methods differ
 * in how that line's amount is given: tax exclusive, tax inclusive or as a tax basis.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// Works out the tax of an amount under a tax code, or of one line among the lines of a transaction
    /// (so that the rounding of the running total lands on the current line).
    /// </summary>
    public interface ITaxService : IService
    {
        /// <summary>
        /// isCollected defaults to false and foreignCurrencyDetails defaults to null, so callers
        /// can leave both out.
        /// </summary>
        ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime date, decimal value, bool derivedFromTotalTaxInclusiveValue,
            bool isCollected = false, IForeignCurrencyDetails foreignCurrencyDetails = null);

        /// <summary>
        /// Adds a quantity; in this overload no parameter has a default.
        /// </summary>
        ITaxTransaction CreateTaxTransaction(ITaxCode taxCode, DateTime date, decimal value, bool derivedFromTotalTaxInclusiveValue,
            bool isCollected, decimal quantity, IForeignCurrencyDetails foreignCurrencyDetails);

        /// <summary>
        /// The tax exclusive form comes in three overloads: lines only, or lines together with a
        /// business event line or a sale order line base.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(IEnumerable<LineData> taxablePurchaseEventLines, int lineNo, DateTime date,
            bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails);

        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(IBusinessEventLine businessEventLine, IEnumerable<LineData> lines, int lineNo,
            DateTime date, bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails);

        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISaleOrderLineBase saleOrderLineBase, IEnumerable<LineData> lines, int lineNo,
            DateTime date, bool isCollected, ITaxCode taxCode, IForeignCurrencyDetails foreignCurrencyDetails);

        /// <summary>
        /// Takes the line's taxInclusiveAmount besides the lines and lineNo.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxInclusive(IEnumerable<LineData> taxablePurchaseEventLines, int lineNo, DateTime date,
            bool isCollected, ITaxCode taxCode, decimal taxInclusiveAmount, IForeignCurrencyDetails foreignCurrencyDetails);

        /// <summary>
        /// Takes the line's taxBasis besides the lines and lineNo.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxBasis(IEnumerable<LineData> lines, int lineNo, DateTime date, bool isCollected,
            ITaxCode taxCode, decimal taxBasis, IForeignCurrencyDetails foreignCurrencyDetails);
    }
}
