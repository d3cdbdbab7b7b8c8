using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A header line of a purchase: a description, no amount of its own.</summary>
    public class PurchaseEventHeaderLine : PurchaseEventLineBase, IPurchaseEventHeaderLine
    {
    }
}
