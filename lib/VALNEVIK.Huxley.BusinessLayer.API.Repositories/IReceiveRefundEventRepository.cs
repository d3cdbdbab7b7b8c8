using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of received refunds.</summary>
    public interface IReceiveRefundEventRepository : IRepository<ISAPIReceiveRefundEvent>
    {
        /// <summary>Whether a refund has been allocated to the bill.</summary>
        bool HasAnyRefundAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId);
    }
}
