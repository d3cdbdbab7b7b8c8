/*
 * Extends the purchase event service with checks for references from purchases and removal of
 * quote and order references. It also covers allocation amounts, closing dates, supplier average
 * days to pay, purchase lookups, and updates to templates and document actions. Most members take
 * the IDataSession they run in, but GetFirstAvailableEventIdOrNull takes only a list of ids.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIPurchaseEventService : IIntPurchaseEventService, ISAPIEventManagementService<IPurchaseEvent>
    {
        /// <summary>
        /// The three Has checks each take one int id, of a shipping method, a card or an account,
        /// and return a bool.
        /// </summary>
        bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasEventsReferenceCardId(IDataSession ds, int cardId);

        bool HasEventsReferenceAccountId(IDataSession ds, int accountId);

        /// <summary>The first of the given event ids that no purchase uses yet, or null.</summary>
        string GetFirstAvailableEventIdOrNull(List<string> eventIds);

        void DeleteQuoteReferences(IDataSession ds, int quoteId);

        void DeleteOrderReferences(IDataSession ds, int purchaseOrderId);

        /// <summary>Adds a payment's (or a debit's, or a refund's) amount to what has been paid on the bill.</summary>
        void AddAllocationAmount(IDataSession dataSession, int purchaseEventId, decimal amount, decimal amountForeign = 0M);

        /// <summary>
        /// Overload of the call above that takes the ISAPIPurchaseEvent itself. Its amountForeign
        /// is a decimal? with a null default, whereas the id form defaults to 0M.
        /// </summary>
        void AddAllocationAmount(IDataSession dataSession, ISAPIPurchaseEvent purchaseEvent, decimal amount, decimal? amountForeign = null);

        /// <summary>
        /// Closing dates have three setters: for a debit purchase, for a new payment (which also
        /// takes the IBaseTransferEvent), and for a deleted payment.
        /// </summary>
        void SetDateClosedForDebitPurchase(IDataSession ds, int id);



        void SetDateClosedForNewPayment(IDataSession ds, int id, IBaseTransferEvent paymentEvent);

        void SetDateClosedForDeletedPayment(IDataSession ds, int id);

        void UpdateSupplierAverageDaysToPay(IDataSession ds, int id, ClosedVoucherUpdateType closedSaleUpdate, DateTime dateClosed);

        /// <summary>
        /// Combines the supplier update and the closing date in one call, taking the update type,
        /// the IPayBillEvent and the purchase event id.
        /// </summary>
        void UpdateSupplierAverageDaysToPayAndSetDateClosedForPayBill(IDataSession session, ClosedVoucherUpdateType updateType, IPayBillEvent allocation, int purchaseEventId);

        /// <summary>Moves the deposits paid on the bill's purchase order to the bill.</summary>
        void MovePaymentsAgainstPurchase(IDataSession ds, ISAPIPurchaseEvent purchaseEvent);

        /// <summary>
        /// Returns the purchase event for a given purchase order, and the overload below does the
        /// same for a purchase quote.
        /// </summary>
        ISAPIPurchaseEvent GetPurchaseEvent(IDataSession dataSession, ISAPIPurchaseOrder purchaseOrder);

        ISAPIPurchaseEvent GetPurchaseEvent(IDataSession dataSession, ISAPIPurchaseQuote purchaseQuote);

        bool IsDuplicatePurchaseEvent(IDataSession ds, string eventId);

        /// <summary>
        /// Returns ids as an IEnumerable&lt;int&gt;, found either by the event id string or, in the
        /// method below, by the reference for the card.
        /// </summary>
        IEnumerable<int> GetPurchasesIdByEventId(IDataSession ds, string eventId);

        IEnumerable<int> GetPurchasesIdByReferenceForCard(IDataSession ds, string referenceForCard);

        /// <summary>
        /// updateSourceTemplateIfRequired defaults to true, so callers must pass false explicitly
        /// to leave it off.
        /// </summary>
        void UpdatePurchaseTemplate(IDataSession ds, IPurchaseEvent purchaseEvent, bool updateSourceTemplateIfRequired = true);

        /// <summary>
        /// Takes one DocumentAction for a whole sequence of event ids.
        /// </summary>
        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);
    }
}
