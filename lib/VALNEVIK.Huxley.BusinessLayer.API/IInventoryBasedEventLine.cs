namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line that moves a number of units of an item.</summary>
    public interface IInventoryBasedEventLine
    {
        int? ItemId { get; }

        decimal UnitCount { get; }

        /// <summary>The location the units move at.</summary>
        int? LocationId { get; }
    }
}
