namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>The line of a received refund that settles a purchase's debit.</summary>
    public interface IReceiveRefundForPurchaseEventLine : IBusinessEventLine
    {
    }
}
