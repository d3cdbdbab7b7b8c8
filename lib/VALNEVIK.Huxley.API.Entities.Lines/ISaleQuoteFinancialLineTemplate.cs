using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a SaleQuote template with an amount, an account and a tax code.
    /// </summary>
    public interface ISaleQuoteFinancialLineTemplate : ISaleQuoteLineTemplateBase, IFinanceTaxCodeLine, IFinanceLine
    {
        new int? AccountId { get; set; }

        new int? JobId { get; set; }

        new IMutableAmount Amount { get; }

        new string Description { get; set; }

        new decimal? AmountForeign { get; set; }
    }
}
