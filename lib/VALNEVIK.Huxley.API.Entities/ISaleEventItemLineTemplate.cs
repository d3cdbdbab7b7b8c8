/*
 * An item line of a sale template. It holds the item, the account and job the line goes to, a unit
 * count, a percent discount, a unit amount, and the line amount. The amounts are get-only, so
 * callers never replace them.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A item line of a SaleEvent template.
    /// </summary>
    public interface ISaleEventItemLineTemplate : ISaleEventLineTemplate, IFinanceTaxCodeLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        IMutableAmount Amount { get; }

        int? ItemId { get; set; }

        decimal UnitCount { get; set; }

        decimal PercentDiscount { get; set; }

        IMutableAmount UnitAmount { get; }
    }
}
