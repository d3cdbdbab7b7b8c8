using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SettlePurchaseReturnEvent records (debit settlements).
    /// </summary>
    public interface ISettlePurchaseReturnEventRepository : IRepository<ISAPISettlePurchaseReturnEvent>
    {
        /// <summary>The latest date of the settlements applied to the bill (leaving out one when asked); none when there is none.</summary>
        System.DateTime? GetLastSettlementDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId);

        /// <summary>Whether a settlement has a line applied to the bill, or settles the debit.</summary>
        bool HasAnyReturnsAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId);

        IEnumerable<ISAPISettlePurchaseReturnEvent> GetReturnsAllocatedForPurchaseOrder(IUnitOfWork uow, int purchaseOrderId);

        /// <summary>The settlements that reverse the settlement.</summary>
        IEnumerable<ISettlePurchaseReturnEvent> GetSettlePurchaseReturnByReversalParent(IDataSession ds, int eventId);

        int GetSettlePurchaseReturnByJobIdCount(IDataSession ds, int jobId);

        IEnumerable<ISAPISettlePurchaseReturnEvent> GetSettlePurchaseReturnByJobId(IDataSession ds, int jobId);

        int GetSettlePurchaseReturnByCategoryIdCount(IDataSession ds, int categoryId);

        IEnumerable<ISAPISettlePurchaseReturnEvent> GetSettlePurchaseReturnByCategoryId(IDataSession ds, int categoryId);

        ISettlePurchaseReturnToPurchaseEventLine GetNewEventLine();

        ISettlePurchaseReturnToPurchaseOrderLine GetNewOrderLine();

        /// <summary>Whether another settlement (not the record given) has the event number.</summary>
        bool IsDuplicateSettlePurchaseReturnEvent(IDataSession ds, string eventId, int? thisRecordId);
    }
}
