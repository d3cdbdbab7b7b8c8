namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A debit settlement line applied to a bill.</summary>
    public interface ISettlePurchaseReturnToPurchaseEventLine : ISettlePurchaseReturnEventLineBase
    {
        int PurchaseEventId { get; set; }
    }
}
