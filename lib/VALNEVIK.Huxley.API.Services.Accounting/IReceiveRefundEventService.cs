using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that receives a refund from a supplier.
    /// </summary>
    public interface IReceiveRefundEventService : IBusinessObjectService<IReceiveRefundEvent>
    {
    }
}
