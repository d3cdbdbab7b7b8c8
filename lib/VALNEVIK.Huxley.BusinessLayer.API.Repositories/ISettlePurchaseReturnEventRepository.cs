using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of supplier debit settlements.</summary>
    public interface ISettlePurchaseReturnEventRepository : IRepository<ISAPISettlePurchaseReturnEvent>
    {
        /// <summary>The date of the last debit settlement applied to the bill (leaving out the one given); null when none is.</summary>
        System.DateTime? GetLastSettlementDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId);

        /// <summary>Whether a settlement has a line applied to the bill.</summary>
        bool HasAnyReturnsAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId);

        /// <summary>The settlements with a line applied to the purchase order.</summary>
        IEnumerable<ISAPISettlePurchaseReturnEvent> GetReturnsAllocatedForPurchaseOrder(IUnitOfWork uow, int purchaseOrderId);
    }
}
