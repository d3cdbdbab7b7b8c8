namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A receipt of money into an account.
    /// </summary>
    public interface ICashReceiptEvent : IBaseTransferEvent
    {
    }
}
