using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseEvent records.
    /// </summary>
    public interface IPurchaseEventRepository : IRepository<ISAPIPurchaseEvent>
    {
        IPurchaseEventLine GetNewLine();

        /// <summary>A new purchase with the template's supplier, settings and lines, not saved yet; it remembers its template.</summary>
        IPurchaseEvent GetNewItem(ISAPIPurchaseEventTemplate template);

        IPurchaseEventItemLine GetNewItemLine();

        IPurchaseEventFreightLine GetNewFreightLine();

        IPurchaseEventMiscellaneousLine GetNewMiscellaneousLine();

        IPurchaseEventProfessionalLine GetNewProfessionalLine();

        IPurchaseEventSubTotalLine GetNewSubTotalLine();

        IPurchaseEventHeaderLine GetNewHeaderLine();

        IPurchaseEventHistoricalLine GetNewHistoricalLine();

        IEnumerable<ISAPIPurchaseEvent> GetPurchaseEventsByReversedPurchaseEventId(IUnitOfWork uow, int purchaseEventId);

        int GetPurchasesByJobIdCount(IUnitOfWork uow, int jobId);

        /// <summary>How many purchases the card has.</summary>
        int GetPurchasesByCardIdCount(IUnitOfWork uow, int cardId);

        /// <summary>Whether any purchase names the card.</summary>
        bool HasReferencedCard(IUnitOfWork uow, int cardId);

        IEnumerable<ISAPIPurchaseEvent> GetPurchasesByJobId(IUnitOfWork uow, int jobId);

        IEnumerable<IBusinessEventBase> GetPurchasesByTaxCodeId(IUnitOfWork uow, int taxCodeId);

        IEnumerable<int> GetPurchasesIdByEventId(IUnitOfWork uow, string eventId);

        IEnumerable<int> GetPurchasesIdByReferenceForCard(IUnitOfWork uow, string referenceForCard);

        /// <summary>For each purchase order of the list that a bill was made from: the order's id and the bill's.</summary>
        Dictionary<int, int> GetPurchaseEventIdListBySourcePurchaseOrderIdList(IUnitOfWork uow, List<int> purchaseOrderIdList);

        /// <summary>The first of the numbers that no bill carries yet, or null.</summary>
        string GetNextAvailableEventIdOrNull(IUnitOfWork uow, List<string> eventIds);

        bool IsDuplicatePurchaseEvent(IUnitOfWork uow, string eventId);

        /// <summary>
        /// Whether another bill, purchase order or purchase quote has the purchase number; the record being saved
        /// and the order and quote it was made from (where given) are not counted.
        /// </summary>
        bool IsDuplicatePurchaseEvent(IUnitOfWork uow, string eventId, int? purchaseEventId, int? purchaseOrderId, int? purchaseQuoteId);

        /// <summary>The other bills of the supplier with the supplier's invoice number.</summary>
        IEnumerable<int> IsDuplicateSupplierInvoice(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId);

        /// <summary>The purchase number of another bill of the supplier with the supplier's invoice number, or null.</summary>
        string GetDuplicateSupplierInvoiceId(IUnitOfWork uow, int cardId, string referenceForCard, int excludeThisRecordId);

        /// <summary>A new bill made from the purchase order (its lines, supplier and terms).</summary>
        ISAPIPurchaseEvent GetPurchaseEvent(ISAPIPurchaseOrder purchaseOrder);

        /// <summary>A new bill made from the purchase quote.</summary>
        ISAPIPurchaseEvent GetPurchaseEvent(ISAPIPurchaseQuote purchaseQuote);

        int? GetBusinessEventCreatedByScreenById(IUnitOfWork uow, int purchaseEventId);

        /// <summary>The date of the last payment, debit settlement or refund applied to the bill.</summary>
        DateTime GetLastPaymentSettlementDate(IUnitOfWork uow, int purchaseEventId);

        DateTime GetLastPaymentSettlementDateExcludingThisPayment(IUnitOfWork uow, int purchaseEventId, int paymentEventId);

        /// <summary>Whether the bill is a discount given on another bill.</summary>
        bool IsDiscountEvent(IUnitOfWork uow, int purchaseEventId);

        IEnumerable<ISAPIPurchaseEvent> GetPurchasesByOriginatingQuoteId(IUnitOfWork uow, int purchaseQuoteId);

        IEnumerable<ISAPIPurchaseEvent> GetPurchasesByOriginatingOrderId(IUnitOfWork uow, int purchaseOrderId);

        void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId);

        void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);
    }
}
