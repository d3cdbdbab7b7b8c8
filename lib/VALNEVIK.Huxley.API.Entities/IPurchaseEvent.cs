namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase (bill).
    /// </summary>
    public interface IPurchaseEvent : IBaseTransferEvent
    {
    }
}
