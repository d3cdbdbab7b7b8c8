using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ISaleEventRepository : IRepository<ISAPISaleEvent>
    {
        /// <summary>The id of the latest sale whose id carries a running number, or null.</summary>
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);

        ISaleEventLine GetNewLine();

        /// <summary>A new sale with the template's customer, settings and lines, not saved yet; it remembers its template.</summary>
        ISaleEvent GetNewItem(ISAPISaleEventTemplate template);

        ISaleEventItemLine GetNewItemLine();

        ISaleEventFreightLine GetNewFreightLine();

        IInvoicePaymentSchedule GetNewPaymentSchedule();

        ISaleEventSubTotalLine GetNewSubTotalLine();

        ISaleEventHeaderLine GetNewHeaderLine();

        ISaleEventTimeBillingLine GetNewTimeBillingLine();

        ISaleEventMiscellaneousLine GetNewMiscellaneousLine();

        ISaleEventProfessionalLine GetNewProfessionalLine();

        ISaleEventHistoricalLine GetNewHistoricalLine();

        int GetSalesByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPISaleEvent> GetSalesByJobId(IUnitOfWork uow, int jobId);

        IEnumerable<IBusinessEventBase> GetSalesByTaxCodeId(IUnitOfWork uow, int taxCodeId);

        int? GetBusinessEventCreatedByScreenById(IUnitOfWork uow, int saleEventId);

        /// <summary>The date of the last payment, credit settlement or refund applied to the sale.</summary>
        DateTime GetLastPaymentSettlementDate(IUnitOfWork uow, int saleEventId);

        DateTime GetLastPaymentSettlementDateExcludingThisPayment(IUnitOfWork uow, int saleEventId, int paymentEventId);

        /// <summary>Whether the sale is a discount given on another sale.</summary>
        bool IsDiscountEvent(IUnitOfWork uow, int saleEventId);

        IEnumerable<ISAPISaleEvent> GetSalesByOriginatingQuoteId(IDataSession ds, int saleQuoteId);

        IEnumerable<ISAPISaleEvent> GetSaleEventsByReversedSaleEventId(IDataSession ds, int saleEventId);

        IEnumerable<ISAPISaleEvent> GetSalesByActivitySlipTransactionId(IUnitOfWork uow, int activitySlipTransactionId);

        /// <summary>A new sale made from the sale order (its lines, customer and terms).</summary>
        ISAPISaleEvent GetSaleEvent(ISAPISaleOrder saleOrder);

        /// <summary>A new sale made from the sale quote.</summary>
        ISAPISaleEvent GetSaleEvent(ISAPISaleQuote saleQuote);

        bool IsDuplicateSaleEvent(IDataSession ds, string eventId);

        /// <summary>The first of the numbers that no sale carries yet, or null.</summary>
        string GetNextAvailableEventIdOrNull(IDataSession ds, List<string> eventIds);

        /// <summary>The number of another sale of the customer with the customer's purchase order number, or null.</summary>
        string IsDuplicateCustomerPo(IDataSession ds, int cardId, string customerPO, int excludeThisRecordId);

        /// <summary>Whether another sale (not the one whose id is given) has this number.</summary>
        bool IsDuplicateEventId(IDataSession ds, string eventId, int excludeThisRecordId);

        /// <summary>For each sale order of the list that a sale was made from: the order's id and the sale's.</summary>
        Dictionary<int, int> GetSaleEventIdListBySourceSaleOrderIdList(IDataSession ds, List<int> saleOrderIdList);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>Gives the open sales dated before the cutoff that have no online payment method the method; their ids.</summary>
        List<int> UpdateOnlinePaymentMethod(IUnitOfWork uow, DateTime cutoffDate, int onlinePaymentMethod);

        IEnumerable<ISaleEvent> GetSaleEventsByInvoiceNo(IUnitOfWork uow, string invoiceNo);

        IEnumerable<ISaleEvent> GetSaleEventsByReferenceForCard(IUnitOfWork uow, string cardReference);

        bool IsSalesExistsByCustomer(IUnitOfWork uow, int cardId);

        IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(IUnitOfWork uow, int saleEventId);

        /// <summary>The number of the customer's sales.</summary>
        int GetSalesByCustomerCount(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId);

        /// <summary>The number of the given sales that are the customer's.</summary>
        int GetSalesByCustomer(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId, int[] saleEventIds);
    }
}
