using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a supplier refund.</summary>
    public class CashReceiptEventBankDepositFromReceiveRefundLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromReceiveRefundLine
    {
        [NotMapped]
        public int ReceiveRefundEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
