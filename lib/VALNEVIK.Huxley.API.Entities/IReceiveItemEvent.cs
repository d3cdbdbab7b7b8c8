using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives ordered items: the items of a purchase order come into stock before the
    /// supplier's bill, against the items-received-not-invoiced account.
    /// </summary>
    public interface IReceiveItemEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        /// <summary>The purchase order whose items are received.</summary>
        int? SourcePurchaseOrderId { get; set; }

        /// <summary>The receipt this one reverses, if it is a reversal.</summary>
        int? ReversedReceiveItemEventId { get; set; }

        int? CategoryId { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }

        IList<IReceiveItemEventLine> Lines { get; }
    }
}
