using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The freight line of a purchase.</summary>
    public class PurchaseEventFreightLine : PurchaseEventFinancialLine, IPurchaseEventFreightLine
    {
    }
}
