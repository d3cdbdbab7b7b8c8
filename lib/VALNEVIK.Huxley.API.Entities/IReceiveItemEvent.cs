using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives ordered items.
    /// </summary>
    public interface IReceiveItemEvent : IBusinessEventBase
    {
        /// <summary>The purchase order whose items are received.</summary>
        int? SourcePurchaseOrderId { get; set; }

        /// <summary>The receipt this one reverses, if it is a reversal.</summary>
        int? ReversedReceiveItemEventId { get; set; }

        IList<IReceiveItemEventLine> Lines { get; }

    }
}
