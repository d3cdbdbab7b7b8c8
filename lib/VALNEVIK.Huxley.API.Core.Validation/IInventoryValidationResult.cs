namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>An item and location whose stock a change would take below zero.</summary>
    public interface IInventoryValidationResult
    {
        int ItemId { get; }

        int LocationId { get; }
    }
}
