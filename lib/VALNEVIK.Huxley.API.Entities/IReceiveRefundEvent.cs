namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A refund received from a supplier.</summary>
    public interface IReceiveRefundEvent : IBaseTransferEvent
    {
    }
}
