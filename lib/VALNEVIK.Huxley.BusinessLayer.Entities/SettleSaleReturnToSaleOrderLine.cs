using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A credit settlement line applied to a sale order.</summary>
    public class SettleSaleReturnToSaleOrderLine : SettleSaleReturnEventLineBase, ISettleSaleReturnToSaleOrderLine
    {
        public int SaleOrderId { get; set; }
    }
}
