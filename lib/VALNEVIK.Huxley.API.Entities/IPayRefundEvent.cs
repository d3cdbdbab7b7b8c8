namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that pays a refund to a customer.
    /// </summary>
    public interface IPayRefundEvent : IBusinessEventBase
    {
    }
}
