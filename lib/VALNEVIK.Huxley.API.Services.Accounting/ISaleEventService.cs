using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>Sales (invoices) to customers: their lines of every layout, tax, payment schedules and queries.</summary>
    public interface ISaleEventService : IEventService<ISaleEvent>
    {
        ISaleEventLine GetNewLine();

        ISaleEventItemLine GetNewItemLine();

        ISaleEventFreightLine GetNewFreightLine();

        IInvoicePaymentSchedule GetNewPaymentSchedule();

        ISaleEventSubTotalLine GetNewSubTotalLine();

        ISaleEventHeaderLine GetNewHeaderLine();

        ISaleEventTimeBillingLine GetNewTimeBillingLine();

        ISaleEventMiscellaneousLine GetNewMiscellaneousLine();

        ISaleEventProfessionalLine GetNewProfessionalLine();

        ISaleEventHistoricalLine GetNewHistoricalLine();

        /// <summary>Sets the tax code of the line (its amount tax exclusive) and works the tax of the lines after it again.</summary>
        ISaleEvent SetTax(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode);

        /// <summary>Sets the tax code of the line from its tax inclusive amount.</summary>
        ISaleEvent SetTax(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount);

        /// <summary>Sets the tax code of the line from a tax base price.</summary>
        ISaleEvent SetTaxBasePrice(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount);

        string GetNextEventId();

        string GetNextMiscEventId();

        IEnumerable<IJournalTransaction> PreviewEvent(ISaleEvent item);

        ISaleEvent GetReversal(ISaleEvent originalEvent);

        IEnumerable<ISaleEvent> GetSaleEvents(int? cardId, DateTime from, DateTime to, InvoiceStatus status);

        IEnumerable<ISaleEvent> GetSaleReturns(int? cardId);

        IEnumerable<ISaleEvent> GetSaleEventsByInvoiceNo(string invoiceNo);

        IEnumerable<ISaleEvent> GetSaleEventsByReferenceForCard(string cardReference);

        Dictionary<int, int> GetSaleEventIdListBySourceSaleOrderIdList(List<int> saleOrderIdList);

        ISaleEvent GetNewDiscount(ISaleEvent originalSale, decimal discountGiven);

        ISaleEvent GetNewDiscount(ISaleOrder orginalOrder, decimal discountGiven);

        ISaleEvent GetNewFinanceCharge();

        bool IsDuplicateSaleEvent(string eventId);

        bool IsDuplicateCustomerPo(int cardId, string customerPO, int excludeThisRecordId);

        ISaleEvent GetSaleEvent(ISaleOrder saleOrder);

        ISaleEvent GetSaleEvent(ISaleQuote saleQuote);

        bool HasReferencedCard(int cardId);

        void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed);

        /// <summary>Gives the open sales up to the cutoff date the online payment method; the number of sales changed.</summary>
        int UpdateOnlinePaymentMethod(DateTime cutoffDate, int onlinePaymentMethod);
    }
}
