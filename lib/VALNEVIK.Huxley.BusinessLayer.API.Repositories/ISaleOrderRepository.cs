using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The sale orders of a company file: new orders and lines, orders made from templates and quotes, and the
    /// orders that refer to other records.
    /// </summary>
    public interface ISaleOrderRepository : IRepository<ISAPISaleOrder>
    {
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);

        ISaleOrderLine GetNewLine();

        ISaleOrderItemLine GetNewItemLine();

        ISaleOrderFreightLine GetNewFreightLine();

        ISaleOrderSubTotalLine GetNewSubTotalLine();

        ISaleOrderHeaderLine GetNewHeaderLine();

        ISaleOrderTimeBillingLine GetNewTimeBillingLine();

        ISaleOrderAdjustmentLine GetNewAdjustmentLine();

        ISaleOrderMiscellaneousLine GetNewMiscellaneousLine();

        ISaleOrderProfessionalLine GetNewProfessionalLine();

        ISaleOrder GetNewItem(ISAPISaleOrderTemplate template);

        ISaleOrder GetSaleOrder(ISAPISaleQuote sourceQuote);

        IEnumerable<ISAPISaleOrder> GetOrdersByOriginatingQuoteId(IUnitOfWork uow, int quoteId);

        IEnumerable<ISAPISaleOrder> GetSaleOrdersByBackOrderSaleEventId(IUnitOfWork uow, int saleEventId);

        IEnumerable<ISAPISaleOrder> GetSaleOrdersByJobId(IUnitOfWork uow, int jobId);

        int GetSaleOrdersByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(IUnitOfWork uow, int saleOrderId);

        void RemoveSaleOrderTemplateReferenceBySourceTemplateId(IUnitOfWork uow, int sourceTemplateId);

        /// <summary>Whether another sale order (not the one whose id is given) has this number.</summary>
        bool IsDuplicateEventId(VALNEVIK.Huxley.API.Core.IDataSession ds, string eventId, int excludeThisRecordId);

        /// <summary>The number of a sale order of the customer (other than the one whose id is given) with this customer PO
        /// reference; null when there is none.</summary>
        string GetDuplicateItemByCustomerPO(VALNEVIK.Huxley.API.Core.IDataSession ds, int cardId, string customerPO, int? excludeThisRecordId = null);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>
        /// True when any order with that status has a payment (deposit) recorded against it.
        /// </summary>
        /// <summary>Whether any of the orders has been made into a sale (the order names the sale made from it).</summary>
        bool IsConvertedToInvoice(VALNEVIK.Huxley.API.Core.IDataSession ds, IEnumerable<int> saleOrderIds);

        /// <summary>The number of the customer's open sale orders (not yet made into a sale).</summary>
        int GetNumberOfOpenSaleOrders(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId);

        /// <summary>The number of the given sale orders that are the customer's open orders.</summary>
        int GetNumberOfOpenSaleOrders(VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile companyFile, int cardId, int[] saleOrderIds);

        bool HasOrdersWithPayments(IUnitOfWork uow, VALNEVIK.Huxley.API.Core.SaleOrderStatus status);
    }
}
