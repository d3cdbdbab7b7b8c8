using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a general journal entry.</summary>
    public class CashReceiptEventBankDepositFromGeneralAccountingLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromGeneralAccountingLine
    {
        [NotMapped]
        public int GeneralAccountingEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
