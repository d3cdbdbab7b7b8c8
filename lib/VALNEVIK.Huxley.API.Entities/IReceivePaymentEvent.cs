namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives payment of customer invoices.
    /// </summary>
    public interface IReceivePaymentEvent : IBusinessEventBase
    {
    }
}
