/*
 * Adds to a financial quote template line the item, quantity, unit price and percent discount,
 * without the location, tax-inclusive or foreign unit prices.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A item line of a SaleQuote template.
    /// </summary>
    public interface ISaleQuoteItemLineTemplate : ISaleQuoteFinancialLineTemplate
    {
        decimal UnitCount { get; set; }
        IMutableAmount UnitAmount { get; }
        int? ItemId { get; set; }
        decimal PercentDiscount { get; set; }

    }
}
