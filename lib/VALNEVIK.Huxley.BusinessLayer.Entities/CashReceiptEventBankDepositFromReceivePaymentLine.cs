using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a customer payment.</summary>
    public class CashReceiptEventBankDepositFromReceivePaymentLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromReceivePaymentLine
    {
        [NotMapped]
        public int ReceivePaymentEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
