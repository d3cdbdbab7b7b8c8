using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a bill payment.</summary>
    public class CashReceiptEventBankDepositFromPayBillLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromPayBillLine
    {
        [NotMapped]
        public int PayBillEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
