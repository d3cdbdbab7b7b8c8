using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrder records.
    /// </summary>
    public interface IPurchaseOrderRepository : IRepository<ISAPIPurchaseOrder>
    {
        /// <summary>Whether any of the orders has been made into a bill.</summary>
        bool IsConvertedToBill(IDataSession ds, IEnumerable<int> purchaseOrderIds);

        /// <summary>How many purchase orders the card has.</summary>
        int GetPurchaseOrdersByCardCount(IUnitOfWork uow, int cardId);

        IPurchaseOrderLine GetNewLine();

        IPurchaseOrderItemLine GetNewItemLine();

        IPurchaseOrderFinancialLine GetNewFinancialLine();

        IPurchaseOrderFreightLine GetNewFreightLine();

        IPurchaseOrderSubTotalLine GetNewSubTotalLine();

        IPurchaseOrderHeaderLine GetNewHeaderLine();

        IPurchaseOrderAdjustmentLine GetNewAdjustmentLine();

        IPurchaseOrderMiscellaneousLine GetNewMiscellaneousLine();

        IPurchaseOrderProfessionalLine GetNewProfessionalLine();

        ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseOrderTemplate template);

        /// <summary>A new order made from a purchase quote.</summary>
        ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseQuote quote);

        /// <summary>A new order made from a sale quote.</summary>
        ISAPIPurchaseOrder GetNewItem(ISAPISaleQuote quote);

        /// <summary>A new order made from a sale order.</summary>
        ISAPIPurchaseOrder GetNewItem(ISAPISaleOrder order);

        /// <summary>A new order to buy the item from its primary supplier.</summary>
        ISAPIPurchaseOrder GetNewItem(ISAPIItem item);

        /// <summary>A new order copied from another (its receipt and number left behind).</summary>
        ISAPIPurchaseOrder GetNewItem(ISAPIPurchaseOrder order);

        IEnumerable<ISAPIPurchaseOrder> GetOrdersByOriginatingQuoteId(IUnitOfWork uow, int quoteId);

        /// <summary>The id of the quote the order was made from, or null.</summary>
        int? GetOriginatingQuoteId(IUnitOfWork uow, int purchaseOrderId);

        ISAPIPurchaseOrder GetPurchaseOrdersByBackOrderPurchaseEventId(IUnitOfWork uow, int purchaseEventId);

        bool IsPurchaseOrderItemLayout(IUnitOfWork uow, int purchaseEventId);

        int GetPurchaseStatus(IUnitOfWork uow, int orderId);

        /// <summary>The units ordered on the purchase order item line (0 when there is no such line).</summary>
        decimal GetPurchaseOrderItemLineUnitCount(IUnitOfWork uow, int purchaseOrderItemLineId);

        void RemovePurchaseOrderTemplateReferenceBySourceTemplateId(IUnitOfWork uow, int sourceTemplateId);

        IEnumerable<ISAPIPurchaseOrder> GetPurchaseOrdersByJobId(IUnitOfWork uow, int jobId);

        int GetPurchaseOrdersByJobIdCount(IUnitOfWork uow, int jobId);

        void UpdateDocumentAction(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        void UpdateReportableStatus(IUnitOfWork uow, IEnumerable<IReportablePaymentDTO> reportablePayments);
    }
}
