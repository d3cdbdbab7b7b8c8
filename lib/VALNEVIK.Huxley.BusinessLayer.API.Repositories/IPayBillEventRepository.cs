using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PayBillEvent records.
    /// </summary>
    public interface IPayBillEventRepository : IRepository<ISAPIPayBillEvent>
    {
        /// <summary>The date of the last payment applied to the bill (leaving out the one given); null when none is.</summary>
        System.DateTime? GetLastPaymentDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedPaymentId);

        ISAPIPayBillToPurchaseEventLine GetNewPurchaseEventLine();

        IPayBillToPurchaseOrderLine GetNewPurchaseOrderLine();

        /// <summary>Whether a bill payment has a line paying the purchase.</summary>
        bool HasAnyPaymentsForPurchase(IUnitOfWork uow, int purchaseEventId);

        /// <summary>The bill payments with a line paying a deposit on the purchase order.</summary>
        IEnumerable<ISAPIPayBillEvent> GetPaymentsForOrder(IUnitOfWork uow, int purchaseOrderId);

        /// <summary>Clears the reversal link of the events that reverse the event.</summary>
        void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId);

        int GetPayBillByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIPayBillEvent> GetPayBillByJobId(IUnitOfWork uow, int jobId);

        int GetPayBillByCategoryIdCount(IUnitOfWork uow, int categoryId);

        IEnumerable<ISAPIPayBillEvent> GetPayBillByCategoryId(IUnitOfWork uow, int categoryId);

        /// <summary>Whether another bill payment (not the record given) has the event number.</summary>
        bool IsDuplicatePayBillEvent(IUnitOfWork uow, string eventId, int? thisRecordId);

        /// <summary>Whether another payment from the same account already has the event's cheque number.</summary>
        bool IsDuplicateChequeExists(IUnitOfWork uow, ISAPIBaseTransferEvent evt);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Marks the payment's cheque printed with the number; the payment's account id, or null when not updated.</summary>
        int? UpdateChequeAlreadyPrinted(IUnitOfWork uow, int eventId, string chequeNumber);
    }
}
