using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a customer refund.</summary>
    public class CashReceiptEventBankDepositFromPayRefundLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromPayRefundLine
    {
        [NotMapped]
        public int PayRefundEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
