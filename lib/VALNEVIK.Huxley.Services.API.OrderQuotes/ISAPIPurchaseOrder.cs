using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a PurchaseOrder.
    /// </summary>
    public interface ISAPIPurchaseOrder : IPurchaseOrder, ICloneable<ISAPIPurchaseOrder>
    {
        PurchaseOrderStatus Status { get; set; }

        /// <summary>The receipt of items that left the order back-ordered, if any.</summary>
        int? BackOrderedEventId { get; set; }

        /// <summary>The total of the lines in the order's currency (none for a local-currency order).</summary>
        decimal? AmountForeign { get; }

        /// <summary>The tax of the lines in the order's currency (none for a local-currency order).</summary>
        decimal? EffectiveTaxAmountForeign { get; }
    }
}
