using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Events;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PayRefundEvent records.
    /// </summary>
    public interface IPayRefundEventRepository : IRepository<ISAPIPayRefundEvent>
    {
        IPayRefundForSaleEventLine GetNewLine();

        /// <summary>Whether a refund has a line refunding the sale (credit).</summary>
        bool HasAnyRefundAllocatedForSale(IUnitOfWork uow, int saleEventId);

        IEnumerable<IPayRefundEvent> GetRefundsBySaleEventId(IUnitOfWork uow, int saleEventId);

        /// <summary>Clears the reversal link of the refunds that reverse the refund.</summary>
        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);

        int GetPayRefundByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIPayRefundEvent> GetPayRefundByJobId(IUnitOfWork uow, int jobId);

        int GetPayRefundByCategoryIdCount(IUnitOfWork uow, int categoryId);

        IEnumerable<ISAPIPayRefundEvent> GetPayRefundByCategoryId(IUnitOfWork uow, int categoryId);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Marks the refund's cheque printed with the number; the refund's account id, or null when not updated.</summary>
        int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber);
    }
}
