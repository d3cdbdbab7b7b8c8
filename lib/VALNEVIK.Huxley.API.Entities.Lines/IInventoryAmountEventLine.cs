namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An event line that moves units of an item for an amount.</summary>
    public interface IInventoryAmountEventLine
    {
        int? ItemId { get; }

        decimal UnitCount { get; }

        decimal TotalAmount { get; }
    }
}
