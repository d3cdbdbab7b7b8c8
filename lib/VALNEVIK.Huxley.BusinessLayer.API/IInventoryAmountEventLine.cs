using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>An event line that moves units of an item for an amount.</summary>
    public interface IInventoryAmountEventLine : IBusinessObjectLine
    {
        int? ItemId { get; }
        decimal UnitCount { get; }
        decimal TotalAmount { get; }
    }
}
