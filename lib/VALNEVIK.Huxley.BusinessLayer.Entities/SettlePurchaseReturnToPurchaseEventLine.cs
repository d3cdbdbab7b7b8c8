using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A debit settlement line applied to a bill (none until the bill is given).</summary>
    public class SettlePurchaseReturnToPurchaseEventLine : SettlePurchaseReturnEventLineBase, ISettlePurchaseReturnToPurchaseEventLine
    {
        public int? PurchaseEventId { get; set; }

        int ISettlePurchaseReturnToPurchaseEventLine.PurchaseEventId
        {
            get { return PurchaseEventId.GetValueOrDefault(); }
            set { PurchaseEventId = value; }
        }
    }
}
