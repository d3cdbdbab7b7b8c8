using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a payment.</summary>
    public class CashReceiptEventBankDepositFromCashPaymentLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromCashPaymentLine
    {
        [NotMapped]
        public int CashPaymentEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
