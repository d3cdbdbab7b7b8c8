namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a receipt of items; declared here as far as the purchase order model names it (the order line whose
    /// units it received, and how many).
    /// </summary>
    public class ReceiveItemEventLine : EntityBase
    {
        public int? PurchaseOrderItemLineId { get; set; }

        public int? ItemId { get; set; }

        public decimal? UnitCount { get; set; }
    }
}
