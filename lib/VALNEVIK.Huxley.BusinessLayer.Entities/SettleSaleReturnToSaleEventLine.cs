using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A credit settlement line applied to an invoice (none until the invoice is given).</summary>
    public class SettleSaleReturnToSaleEventLine : SettleSaleReturnEventLineBase, ISettleSaleReturnToSaleEventLine
    {
        public int? SaleEventId { get; set; }

        int ISettleSaleReturnToSaleEventLine.SaleEventId
        {
            get { return SaleEventId.GetValueOrDefault(); }
            set { SaleEventId = value; }
        }
    }
}
