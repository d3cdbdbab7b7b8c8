using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A customer payment line that pays a deposit on a sale order.</summary>
    public class ReceivePaymentToSaleOrderLine : ReceivePaymentEventLineBase, ISAPIReceivePaymentToSaleOrderLine
    {
        public int SaleOrderId { get; set; }
    }
}
