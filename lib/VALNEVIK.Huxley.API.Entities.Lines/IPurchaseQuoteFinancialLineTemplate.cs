using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a PurchaseQuote template with an amount, an account and a tax code.
    /// </summary>
    public interface IPurchaseQuoteFinancialLineTemplate : IPurchaseQuoteLineTemplateBase, IFinanceTaxCodeLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        IMutableAmount Amount { get; }
    }
}
