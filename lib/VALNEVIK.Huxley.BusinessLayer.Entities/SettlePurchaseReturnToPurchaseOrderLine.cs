using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A debit settlement line applied to a purchase order.</summary>
    public class SettlePurchaseReturnToPurchaseOrderLine : SettlePurchaseReturnEventLineBase, ISettlePurchaseReturnToPurchaseOrderLine
    {
        public int PurchaseOrderId { get; set; }
    }
}
