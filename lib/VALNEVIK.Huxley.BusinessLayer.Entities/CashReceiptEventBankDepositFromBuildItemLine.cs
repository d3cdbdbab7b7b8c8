using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of an item build.</summary>
    public class CashReceiptEventBankDepositFromBuildItemLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromBuildItemLine
    {
        [NotMapped]
        public int BuildItemEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
