namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a customer credit's settlement applied to a sale order.</summary>
    public interface ISettleSaleReturnToSaleOrderLine : ISettleSaleReturnEventLineBase
    {
        int SaleOrderId { get; set; }
    }
}
