using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bill payment line that pays a purchase (bill).</summary>
    public class PayBillToPurchaseEventLine : PayBillEventLineBase, ISAPIPayBillToPurchaseEventLine
    {
        public int PurchaseEventId { get; set; }
    }
}
