using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a PurchaseOrder.
    /// </summary>
    public interface ISAPIPurchaseOrder : IPurchaseOrder, ICloneable<ISAPIPurchaseOrder>
    {
        /// <summary>The total of the lines in the order's currency (none for a local-currency order).</summary>
        decimal? AmountForeign { get; }

        /// <summary>The tax of the lines in the order's currency (none for a local-currency order).</summary>
        decimal? EffectiveTaxAmountForeign { get; }

        int? CategoryId { get; set; }

        /// <summary>The purchase quote the order was made from, if any.</summary>
        int? OriginatingQuoteId { get; set; }

        bool? TaxablePaymentsReporting { get; set; }
    }
}
