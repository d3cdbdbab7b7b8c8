using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that pays a refund to a customer.
    /// </summary>
    public interface IPayRefundEventService : IBusinessObjectService<IPayRefundEvent>
    {
    }
}
