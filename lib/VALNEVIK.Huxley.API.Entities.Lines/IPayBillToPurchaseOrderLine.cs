namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a bill payment applied to a purchase order (a deposit).</summary>
    public interface IPayBillToPurchaseOrderLine : IPayBillEventLineBase
    {
        int PurchaseOrderId { get; set; }
    }
}
