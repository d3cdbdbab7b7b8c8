using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a transfer of money.</summary>
    public class CashReceiptEventBankDepositFromTransferMoneyLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromTransferMoneyLine
    {
        [NotMapped]
        public int TransferMoneyEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
