using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A customer payment line that pays a sale (invoice).</summary>
    public class ReceivePaymentToSaleEventLine : ReceivePaymentEventLineBase, ISAPIReceivePaymentToSaleEventLine
    {
        public int SaleEventId { get; set; }
    }
}
