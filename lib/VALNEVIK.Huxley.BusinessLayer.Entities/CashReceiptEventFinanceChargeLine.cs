using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A receipt line that collects a finance charge.</summary>
    public class CashReceiptEventFinanceChargeLine : CashReceiptEventLineBase, ICashReceiptEventFinanceChargeLine
    {
    }
}
