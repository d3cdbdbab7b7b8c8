/*
 * Declares the purchase event service on top of the generic event service. It adds blank line
 * factories for eight line kinds, per-line tax setting, next numbers in a regular and a
 * miscellaneous series, and journal previews. It also covers reversals, lookups by card, date,
 * status, number and reference, discounts, finance charges, duplicate checks, conversion from
 * orders and quotes, and expense reimbursement.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>The purchases (bills from suppliers): their lines, tax, numbers, reversals and discounts.</summary>
    public interface IPurchaseEventService : IEventService<IPurchaseEvent>
    {
        IPurchaseEventLine GetNewLine();

        IPurchaseEventItemLine GetNewItemLine();

        IPurchaseEventFreightLine GetNewFreightLine();

        IPurchaseEventMiscellaneousLine GetNewMiscellaneousLine();

        IPurchaseEventProfessionalLine GetNewProfessionalLine();

        IPurchaseEventSubTotalLine GetNewSubTotalLine();

        IPurchaseEventHeaderLine GetNewHeaderLine();

        IPurchaseEventHistoricalLine GetNewHistoricalLine();

        /// <summary>Sets the tax code of the line (its amount tax exclusive) and works the tax of the lines after it again.</summary>
        IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode);

        /// <summary>Sets the tax code of the line from its tax inclusive amount.</summary>
        IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount);

        string GetNextEventId();

        /// <summary>
        /// Miscellaneous purchases number apart from the others, as the IsMiscellaneousVoucher
        /// extension describes, so they draw from this separate series.
        /// </summary>
        string GetNextMiscEventId();

        IEnumerable<IJournalTransaction> PreviewEvent(IPurchaseEvent item);

        IPurchaseEvent GetReversal(IPurchaseEvent originalEvent);

        IEnumerable<IPurchaseEvent> GetPurchaseEvents(int? cardId, DateTime from, DateTime to, InvoiceStatus status);

        IEnumerable<IPurchaseEvent> GetPurchaseReturns(int? cardId);

        /// <summary>
        /// This and the next lookup return ids rather than events, and the result can hold more
        /// than one id.
        /// </summary>
        IEnumerable<int> GetPurchasesIdByEventId(string eventId);

        IEnumerable<int> GetPurchasesIdByReferenceForCard(string reference);

        Dictionary<int, int> GetPurchaseEventIdListBySourcePurchaseOrderIdList(List<int> purchaseOrderIdList);

        /// <summary>
        /// Both discount overloads return a new purchase event for the amount given, built from
        /// either an existing purchase or a purchase order.
        /// </summary>
        IPurchaseEvent GetNewDiscount(IPurchaseEvent originalPurchase, decimal discountGiven);

        IPurchaseEvent GetNewDiscount(IPurchaseOrder orginalOrder, decimal discountGiven);

        IPurchaseEvent GetNewFinanceCharge();

        bool IsDuplicatePurchaseEvent(string eventId);

        /// <summary>
        /// The last argument names one record id to leave out of the comparison.
        /// </summary>
        bool IsDuplicateSupplierInvoice(int cardId, string customerPurchaseOrder, int excludeThisRecordId);

        IPurchaseEvent GetPurchaseEvent(IPurchaseOrder purchaseOrder);

        IPurchaseEvent GetPurchaseEvent(IPurchaseQuote purchaseQuote);

        /// <summary>
        /// Reimburse and its undo take the same pair of event id and line id.
        /// </summary>
        void ReimburseExpenses(int eventId, int lineId);

        void UnReimburseExpenses(int eventId, int lineId);

        void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed);
    }
}
