namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Where a purchase order stands.</summary>
    public enum PurchaseOrderStatus
    {
        Open,
        OpenComplete,
        Completed,
        Closed
    }
}
