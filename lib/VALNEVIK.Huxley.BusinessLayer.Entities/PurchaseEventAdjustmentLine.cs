using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The adjustment line of a purchase.</summary>
    public class PurchaseEventAdjustmentLine : PurchaseEventFinancialLine, IPurchaseEventAdjustmentLine
    {
    }
}
