namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A purchase (bill) from a supplier.</summary>
    public interface IPurchaseEvent : IBaseTransferEvent
    {
    }
}
