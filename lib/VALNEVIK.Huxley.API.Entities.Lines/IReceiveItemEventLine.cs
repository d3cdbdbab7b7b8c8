using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a receipt of items: units of an item received at a location at a unit cost, the purchase order
    /// line whose units it receives, and the amount posted to the item's asset account.
    /// </summary>
    public interface IReceiveItemEventLine : IBusinessObjectLine, IFinanceLine, IInventoryBasedEventLine
    {
        int? PurchaseOrderItemLineId { get; set; }

        new int? ItemId { get; set; }

        new int? LocationId { get; set; }

        new decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        decimal? UnitAmountForeign { get; set; }
    }
}
