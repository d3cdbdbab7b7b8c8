using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a SaleOrder.
    /// </summary>
    public interface ISAPISaleOrder : ISaleOrder, ICloneable<ISAPISaleOrder>
    {
    }
}
