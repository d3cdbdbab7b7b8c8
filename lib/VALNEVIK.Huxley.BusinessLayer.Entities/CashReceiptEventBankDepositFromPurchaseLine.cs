using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a purchase.</summary>
    public class CashReceiptEventBankDepositFromPurchaseLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromPurchaseLine
    {
        [NotMapped]
        public int PurchaseEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
