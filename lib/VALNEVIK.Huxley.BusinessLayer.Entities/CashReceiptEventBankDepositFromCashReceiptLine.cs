using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a receipt.</summary>
    public class CashReceiptEventBankDepositFromCashReceiptLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromCashReceiptLine
    {
        [NotMapped]
        public int CashReceiptEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
