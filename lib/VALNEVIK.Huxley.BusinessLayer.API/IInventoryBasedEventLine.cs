namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line that moves a number of units of an item.</summary>
    public interface IInventoryBasedEventLine
    {
        decimal UnitCount { get; }
    }
}
