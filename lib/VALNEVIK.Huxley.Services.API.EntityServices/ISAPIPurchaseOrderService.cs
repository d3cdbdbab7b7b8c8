/*
 * Declares the service-side contract for purchase orders. It combines IIntPurchaseOrderService
 * with ISAPIBusinessObjectService<IPurchaseOrder>, so an implementation supplies both of those
 * member sets plus the ones below. Most members take an IDataSession first and work through it by
 * id, which lets the caller decide which session the work joins. GetReversal,
 * CreateEventFromTemplate and the two tax-transaction builders take no session and work only from
 * the objects passed in. The reference members come in Has… and Remove… pairs, each keyed by a
 * single foreign id such as a job or category.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Compliance;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.PurchaseOrder;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the PurchaseOrder service.
    /// </summary>
    public interface ISAPIPurchaseOrderService : IIntPurchaseOrderService, ISAPIBusinessObjectService<IPurchaseOrder>
    {
        /// <summary>A new order that reverses the order (its lines with the opposite sign).</summary>
        IPurchaseOrder GetReversal(IPurchaseOrder originalEvent);

        /// <summary>
        /// Takes only the template, with no data session, and returns the public IPurchaseOrder
        /// type rather than the service-side ISAPIPurchaseOrder.
        /// </summary>
        IPurchaseOrder CreateEventFromTemplate(ISAPIPurchaseOrderTemplate template);

        /// <summary>
        /// Takes the id of the referenced quote, not the id of an order.
        /// </summary>
        void DeleteQuoteReferences(IDataSession ds, int quoteId);

        /// <summary>Adds the amount (and foreign amount) to what has been paid on the order.</summary>
        void AddAllocationAmount(IDataSession dataSession, int purchaseOrderId, decimal amount, decimal? amountForeign = null);

        /// <summary>
        /// Takes a purchase event id rather than an order id, in the same session-first shape as
        /// DeleteQuoteReferences.
        /// </summary>
        void DeleteBillReferences(IDataSession ds, int purchaseEventId);

        /// <summary>
        /// Returns the status as a plain int rather than an enum, so callers compare it against
        /// numeric values.
        /// </summary>
        int GetPurchaseStatus(IDataSession ds, int orderId);

        void RemovePurchaseOrderTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        /// <summary>
        /// Unlike GetAllPurchaseOrders, this query also takes a from/to date pair; both take a
        /// nullable card id.
        /// </summary>
        IEnumerable<IPurchaseOrder> GetPurchaseOrders(IDataSession ds, int? cardId, DateTime from, DateTime to);

        IEnumerable<IPurchaseOrder> GetAllPurchaseOrders(IDataSession ds, int? cardId);

        /// <summary>
        /// Each Has… query returns only a bool, and each matching Remove… returns void. A caller
        /// that needs to know whether anything referenced the id must ask before it removes.
        /// </summary>
        bool HasOrdersReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        bool HasOrdersReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        /// <summary>
        /// Builds a tax transaction for one line of the given order, chosen by lineNo; isCollected
        /// and taxCode are supplied on each call.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPIPurchaseOrder purchaseOrder, int lineNo, bool isCollected, ISAPITaxCode taxCode);

        /// <summary>
        /// Takes the same arguments as the tax-exclusive builder, plus a taxInclusiveAmount decimal
        /// that the caller supplies.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPIPurchaseOrder purchaseOrder, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount);

        /// <summary>
        /// Takes any sequence of event ids and one DocumentAction, so a single call records the
        /// same action for every id given.
        /// </summary>
        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);
    }
}
