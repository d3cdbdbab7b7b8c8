/*
 * Declares the service-side contract for purchase quotes, combining IIntPurchaseQuoteService with
 * ISAPIBusinessObjectService<IPurchaseQuote>. It mirrors the purchase order contract: a
 * template-to-quote builder, Has…/Remove… reference pairs keyed by one id, per-line
 * tax-transaction builders and a batch document-action update. It declares no reversal, allocation
 * or status members, and no date-range listing.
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
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder;
using VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseQuote;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the PurchaseQuote service.
    /// </summary>
    public interface ISAPIPurchaseQuoteService : IIntPurchaseQuoteService, ISAPIBusinessObjectService<IPurchaseQuote>
    {
        /// <summary>
        /// Takes only an ISAPIPurchaseQuoteTemplate, with no data session, and returns the public
        /// IPurchaseQuote type.
        /// </summary>
        IPurchaseQuote CreateEventFromTemplate(ISAPIPurchaseQuoteTemplate template);

        /// <summary>
        /// The shipping-method and account checks are scoped by "Quotes" in their names, while the
        /// job and category checks use "Events".
        /// </summary>
        bool HasQuotesReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        bool HasQuotesReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        /// <summary>
        /// Keyed by the source template's id, so it can be called without loading any quote first.
        /// </summary>
        void RemovePurchaseQuoteTemplateReferenceBySourceTemplateId(IDataSession ds, int sourceTemplateId);

        /// <summary>
        /// Picks one line of the quote by lineNo; isCollected and the ISAPITaxCode are supplied on
        /// each call rather than read from the quote by signature.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISAPIPurchaseQuote purchaseQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode);

        /// <summary>
        /// Adds a caller-supplied taxInclusiveAmount to the tax-exclusive builder's arguments.
        /// </summary>
        ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPIPurchaseQuote purchaseQuote, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount);

        /// <summary>
        /// Records the same DocumentAction for every id in the sequence in one call.
        /// </summary>
        void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed);
    }
}
