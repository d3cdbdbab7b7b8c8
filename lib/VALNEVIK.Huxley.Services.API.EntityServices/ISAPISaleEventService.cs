/*
 * Extends the internal sale event service with service-side operations. These cover local tax on a
 * line, payment allocation and closing dates, reference checks and clean-up by related id, and a
 * salesperson lookup. Apart from the two tax methods and the event-id check, every member takes
 * the open data session as its first argument.
 */
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPISaleEventService : IIntSaleEventService, ISAPIEventManagementService<ISaleEvent>
    {
        /// <summary>
        /// Has the same signature as the first method of the local tax interface. It sets the tax
        /// of the line at lineIndex from the given code, using the supplied tax code table keyed by
        /// int.
        /// </summary>
        ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData);

        /// <summary>
        /// Works like the overload above but also takes a tax-inclusive amount for the line.
        /// </summary>
        ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData);

        /// <summary>
        /// Each of the HasEventsReference... checks takes a related record's id and returns only a
        /// yes or no for whether any sale refers to it.
        /// </summary>
        bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        /// <summary>Adds a payment's (or allocation's) amount to what has been paid on the sale.</summary>
        void AddAllocationAmount(IDataSession dataSession, int saleEventId, decimal amount, decimal? amountForeign = null);

        /// <summary>
        /// Takes the sale's id and the payment event itself, so the payment's own data is available
        /// when the closing date is set.
        /// </summary>
        void SetDateClosedForNewPayment(IDataSession ds, int id, IBaseTransferEvent paymentEvent);

        /// <summary>
        /// Unlike the new-payment case, this takes no payment event, only the sale's id.
        /// </summary>
        void SetDateClosedForDeletedPayment(IDataSession ds, int id);

        /// <summary>
        /// Sets the closing date for a sale identified by id, with no payment involved.
        /// </summary>
        void SetDateClosedForCreditSale(IDataSession ds, int id);

        /// <summary>
        /// The update type and the closing date passed in are both used to adjust the average days
        /// to pay of the sale's customer.
        /// </summary>
        void UpdateCustomerAverageDaysToPay(IDataSession ds, int id, ClosedVoucherUpdateType closedSaleUpdate, global::System.DateTime dateClosed);

        /// <summary>The first of the given event ids that no sale uses yet, or null.</summary>
        string GetFirstAvailableEventIdOrNull(List<string> eventIds);

        /// <summary>
        /// Clears the references to the quote with this id, not the quote itself.
        /// </summary>
        void DeleteQuoteReferences(IDataSession ds, int quoteId);

        bool HasEventsReferenceReferralSourceId(IDataSession ds, int referralSourceId);

        /// <summary>
        /// Takes an activity slip transaction id and clears the references to it.
        /// </summary>
        void DeleteActivitySlipTransactionReferences(IDataSession ds, int activitySlipTransactionId);

        bool HasEventsReferenceAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// Returns the service-side sale type, so callers get access to the first-loaded values and
        /// the allocated amount.
        /// </summary>
        IEnumerable<VALNEVIK.Huxley.Services.API.Events.ISAPISaleEvent> GetSaleEventBySalesPersonId(IDataSession ds, int salesPersonId);

        bool HasEventsReferencedCard(IDataSession ds, int cardId);
    }
}
