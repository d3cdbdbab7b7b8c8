using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line that adjusts a receipt.</summary>
    public class CashReceiptEventAdjustmentLine : CashReceiptEventLineBase, ICashReceiptEventAdjustmentLine
    {
    }
}
