using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of received refunds.</summary>
    public interface IReceiveRefundEventRepository : IRepository<ISAPIReceiveRefundEvent>
    {
        /// <summary>The date of the last refund allocated to the bill (leaving out the one given); null when none is.</summary>
        System.DateTime? GetLastRefundDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId);

        /// <summary>Whether a refund has been allocated to the bill.</summary>
        bool HasAnyRefundAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId);
    }
}
