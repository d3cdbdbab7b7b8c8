namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A payment of money out of an account.
    /// </summary>
    public interface ICashPaymentEvent : IBaseTransferEvent
    {
    }
}
