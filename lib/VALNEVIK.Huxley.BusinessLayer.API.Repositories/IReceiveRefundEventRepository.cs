using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of ReceiveRefundEvent records.
    /// </summary>
    public interface IReceiveRefundEventRepository : IRepository<ISAPIReceiveRefundEvent>
    {
        /// <summary>The date of the last refund allocated to the bill (leaving out the one given); null when none is.</summary>
        System.DateTime? GetLastRefundDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedEventId);

        /// <summary>Whether a refund has a line refunding the purchase (debit).</summary>
        bool HasAnyRefundAllocatedForPurchase(IUnitOfWork uow, int purchaseEventId);

        IReceiveRefundForPurchaseEventLine GetNewLine();

        /// <summary>Whether another refund (not the record given) has the event number.</summary>
        bool IsDuplicateReceiveRefundEvent(IDataSession ds, string eventId, int? thisRecordId);

        /// <summary>Clears the reversal link of the refunds that reverse the refund.</summary>
        void RemoveReversalReferenceToEvent(IDataSession ds, int eventId);

        int GetReceiveRefundByJobIdCount(IDataSession ds, int jobId);

        IEnumerable<ISAPIReceiveRefundEvent> GetReceiveRefundByJobId(IDataSession ds, int jobId);

        int GetReceiveRefundByCategoryIdCount(IDataSession ds, int categoryId);

        IEnumerable<ISAPIReceiveRefundEvent> GetReceiveRefundByCategoryId(IDataSession ds, int categoryId);
    }
}
