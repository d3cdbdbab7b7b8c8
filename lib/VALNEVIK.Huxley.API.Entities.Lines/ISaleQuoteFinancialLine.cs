/*
 * Describes a sale quote line that carries an amount, combining quote-line, voucher financial,
 * finance and taxable line contracts; each member is redeclared with new so that this interface
 * exposes one member where it hides an inherited one.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a SaleQuote with an amount.
    /// </summary>
    public interface ISaleQuoteFinancialLine : ISaleQuoteLineBase, IVoucherFinancialLine, IFinanceLine, ITaxableLine
    {
        new int? AccountId { get; set; }

        new int? JobId { get; set; }

        new string Description { get; set; }

        /// <summary>
        /// This is get-only, so callers change the amount through the returned IMutableAmount
        /// rather than replacing it.
        /// </summary>
        new VALNEVIK.Huxley.API.Core.IMutableAmount Amount { get; }

        new decimal? AmountForeign { get; set; }

        new ITaxTransaction TaxTransaction { get; set; }

    }
}
