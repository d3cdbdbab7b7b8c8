/*
 * Template form of the purchase quote item line: it adds a unit count, a unit amount and a
 * percentage discount to the financial template's account, job and amount.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A item line of a PurchaseQuote template.
    /// </summary>
    public interface IPurchaseQuoteItemLineTemplate : IPurchaseQuoteFinancialLineTemplate
    {
        decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        decimal PercentDiscount { get; set; }

    }
}
