using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of a sale paid on the spot.</summary>
    public class CashReceiptEventBankDepositFromSaleLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromSaleLine
    {
        [NotMapped]
        public int SaleEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
