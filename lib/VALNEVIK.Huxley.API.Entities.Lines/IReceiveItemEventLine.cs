namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a receipt of items: the purchase order line whose items it receives.</summary>
    public interface IReceiveItemEventLine : IBusinessObjectLine
    {
        int? PurchaseOrderItemLineId { get; set; }

        int? ItemId { get; set; }
    }
}
