namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that adjusts inventory quantities and values.
    /// </summary>
    public interface IInventoryAdjustmentEvent : IBusinessEventBase
    {
    }
}
