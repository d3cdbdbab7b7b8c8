using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a PurchaseOrder.
    /// </summary>
    public interface ISAPIPurchaseOrder : IPurchaseOrder, ICloneable<ISAPIPurchaseOrder>
    {
    }
}
