/*
 * Contract for a purchase quote line that extends the financial line with unit pricing fields.
 * Every one of them is nullable, so a line may carry its amount with no count, price or discount
 * set.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A description-only line of a PurchaseQuote.
    /// </summary>
    public interface IPurchaseQuoteLine : IPurchaseQuoteFinancialLine
    {
        decimal? UnitCount { get; set; }

        decimal? UnitAmount { get; set; }

        decimal? UnitAmountForeign { get; set; }

        decimal? UnitAmountInclusive { get; set; }

        decimal? UnitAmountInclusiveForeign { get; set; }

        decimal? PercentDiscount { get; set; }
    }
}
