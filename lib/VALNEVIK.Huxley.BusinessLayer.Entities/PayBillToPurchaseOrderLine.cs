using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bill payment line that pays a deposit on a purchase order.</summary>
    public class PayBillToPurchaseOrderLine : PayBillEventLineBase, ISAPIPayBillToPurchaseOrderLine
    {
        public int PurchaseOrderId { get; set; }
    }
}
