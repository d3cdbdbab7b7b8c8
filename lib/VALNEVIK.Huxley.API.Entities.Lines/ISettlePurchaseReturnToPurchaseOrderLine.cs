namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a supplier debit's settlement applied to a purchase order.</summary>
    public interface ISettlePurchaseReturnToPurchaseOrderLine : ISettlePurchaseReturnEventLineBase
    {
        int PurchaseOrderId { get; set; }
    }
}
