using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A bank deposit line that deposits the money of an inventory adjustment.</summary>
    public class CashReceiptEventBankDepositFromInventoryAdjustmentLine : CashReceiptEventBankDepositLine, ICashReceiptEventBankDepositFromInventoryAdjustmentLine
    {
        [NotMapped]
        public int InventoryAdjustmentEventId
        {
            get { return DepositedEventId; }
            set { DepositedEventId = value; }
        }
    }
}
