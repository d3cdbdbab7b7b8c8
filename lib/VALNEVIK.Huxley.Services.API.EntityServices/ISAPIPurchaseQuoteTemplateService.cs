/*
 * Declares the service-side contract for purchase quote templates, over
 * IIntPurchaseQuoteTemplateService and ISAPIBusinessObjectService<IPurchaseQuoteTemplate>.
 * Save2Template turns a live ISAPIPurchaseQuote into template data within a session. The remaining
 * members list templates by card, or check and clear template references to shipping methods,
 * jobs, categories, accounts, cards and tax codes, each by one int id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Exceptions;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.BusinessLayer.Queries.QueryModifiers;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the PurchaseQuoteTemplate service.
    /// </summary>
    public interface ISAPIPurchaseQuoteTemplateService : IIntPurchaseQuoteTemplateService, ISAPIBusinessObjectService<IPurchaseQuoteTemplate>
    {
        /// <summary>
        /// Takes the service-side ISAPIPurchaseQuote, so a caller with only IPurchaseQuote must
        /// cast before calling.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPIPurchaseQuote purchaseQuote);

        /// <summary>
        /// Returns ISAPIPurchaseQuoteTemplate items for one card, not the IPurchaseQuoteTemplate
        /// type that the base service is typed on.
        /// </summary>
        IEnumerable<ISAPIPurchaseQuoteTemplate> GetPurchaseQuoteTemplatesByCard(IDataSession dataSession, int cardId);

        /// <summary>
        /// The shipping-method removal ends in the singular "EventTemplate", as in the purchase
        /// order template contract.
        /// </summary>
        void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        /// <summary>
        /// Each HasReference… check returns only a bool for one id; for accounts, cards and tax
        /// codes, no Remove… is declared in this interface.
        /// </summary>
        bool HasReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceJobId(IDataSession ds, int jobId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId);

        bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);
    }
}
