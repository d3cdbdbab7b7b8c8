/*
 * Declares the service-side contract for sale orders, combining IIntSaleOrderService with
 * ISAPIBusinessObjectService<ISaleOrder>. Its members clear quote, invoice and source-template
 * references, record paid amounts, list orders by card and date or by salesperson, and find an
 * order by back-order sale event. It also checks or clears references by single ids and batches a
 * document action over many event ids. Here AddAllocationAmount's amountForeign has no default
 * value, unlike the purchase order contract, so every caller passes it explicitly, even when it is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Exceptions;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.SaleOrder;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.TypeSystem;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the SaleOrder service.
    /// </summary>
    public interface ISAPISaleOrderService : IIntSaleOrderService, ISAPIBusinessObjectService<ISaleOrder>
    {
        /// <summary>
        /// Takes the referenced quote's id, not an order id.
        /// </summary>
        void DeleteQuoteReferences(IDataSession ds, int quoteId);

        /// <summary>Adds the amount (and foreign amount) to what has been paid on the order.</summary>
        void AddAllocationAmount(IDataSession dataSession, int saleOrderId, decimal amount, decimal? amountForeign);

        /// <summary>
        /// Takes a sale invoice id, in the same session-first shape as DeleteQuoteReferences.
        /// </summary>
        void DeleteInvoiceReferences(IDataSession ds, int saleInvoiceId);

        /// <summary>
        /// The session type is written with its full namespace. Because the other members name
        /// IDataSession unqualified alongside the VALNEVIK.Huxley.API.Core import, this is the same
        /// type they use.
        /// </summary>
        void RemoveSaleOrderTemplateReferenceBySourceTemplateId( VALNEVIK.Huxley.API.Core.IDataSession ds, int sourceTemplateId);

        /// <summary>
        /// Requires a from/to range; a null cardId is allowed by type.
        /// </summary>
        IEnumerable<ISaleOrder> GetSaleOrders(IDataSession ds, int? cardId, DateTime from, DateTime to);

        /// <summary>
        /// Despite the plural in the name, this returns a single ISaleOrder for the given
        /// back-order sale event id.
        /// </summary>
        ISaleOrder GetSaleOrdersByBackOrderSaleEventId(IDataSession ds, int saleEventId);

        bool HasOrdersReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasOrdersReferenceReferralSourceId(IDataSession ds, int referralSourceId);

        /// <summary>
        /// Returns full ISAPISaleOrder items for the salesperson, where the Has… members return
        /// only bools.
        /// </summary>
        IEnumerable<ISAPISaleOrder> GetSaleOrderBySalesPersonId(IDataSession ds, int salesPersonId);

        /// <summary>
        /// Job and category checks are scoped by "Events"; shipping method, referral source and
        /// account checks by "Orders".
        /// </summary>
        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        bool HasOrdersReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        /// <summary>
        /// Records one DocumentAction against every event id in the sequence.
        /// </summary>
        void UpdateDocumentAction( IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);

        /// <summary>
        /// Takes only the order id and no session, so it cannot join a unit of work the caller
        /// holds; it returns line projections.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(int saleOrderId);
    }
}
