namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a customer payment that pays a deposit on a sale order.
    /// </summary>
    public interface IReceivePaymentToSaleOrderLine : IReceivePaymentEventLineBase
    {
        int SaleOrderId { get; set; }
    }
}
