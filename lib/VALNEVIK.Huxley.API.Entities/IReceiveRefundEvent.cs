namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives a refund from a supplier.
    /// </summary>
    public interface IReceiveRefundEvent : IBusinessEventBase
    {
    }
}
