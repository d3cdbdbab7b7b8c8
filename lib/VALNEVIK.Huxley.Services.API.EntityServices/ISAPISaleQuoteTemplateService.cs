/*
 * Declares the service-side contract for sale quote templates, over IIntSaleQuoteTemplateService
 * and ISAPIBusinessObjectService<ISaleQuoteTemplate>. Save2Template stores a live sale quote as
 * template data within a session. The lookups return templates by card or by salesperson. The
 * Has…/Remove… members check or clear references to shipping methods, referral sources, jobs,
 * categories, accounts, cards, tax codes and salespeople by one int id each. GetSaleQuoteLines
 * reads a template's lines without any session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Dynamic.Repositories;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Repositories;
using VALNEVIK.Huxley.API.Repositories.OPF;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Help;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Decorators;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.BusinessLayer.Queries.TargetFiles;
using VALNEVIK.Huxley.Entities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Extensions;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Queries.Common;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the SaleQuoteTemplate service.
    /// </summary>
    public interface ISAPISaleQuoteTemplateService : IIntSaleQuoteTemplateService, ISAPIBusinessObjectService<ISaleQuoteTemplate>
    {
        /// <summary>
        /// The quote type is written with its full namespace, so it binds to
        /// VALNEVIK.Huxley.Services.API.OrderQuotes.ISAPISaleQuote whatever other ISAPISaleQuote
        /// the imported namespaces might offer.
        /// </summary>
        void Save2Template(IDataSession ds, VALNEVIK.Huxley.Services.API.OrderQuotes.ISAPISaleQuote saleQuote);

        /// <summary>
        /// Returns ISAPISaleQuoteTemplate items for one card, not the ISaleQuoteTemplate type that
        /// the base service is typed on.
        /// </summary>
        IEnumerable<ISAPISaleQuoteTemplate> GetSaleQuoteTemplatesByCard(IDataSession dataSession, int cardId);

        /// <summary>
        /// These removals use the plural "EventTemplates", matching the sale order template
        /// contract.
        /// </summary>
        void RemoveShippingMethodReferencedByEventTemplates(IDataSession dataSession, int shippingMethodId);

        void RemoveReferralSourceReferencedByEventTemplates(IDataSession dataSession, int referralSourceId);

        /// <summary>
        /// Returns the templates themselves, while HasReferenceSalePersonId only reports a bool.
        /// </summary>
        IEnumerable<ISAPISaleQuoteTemplate> GetSaleQuoteTemplateBySalesPersonId(IDataSession ds, int salesPersonId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        /// <summary>
        /// These reference checks return only a bool; for accounts, cards and tax codes, no Remove…
        /// is declared in this interface.
        /// </summary>
        bool HasReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceJobId(IDataSession ds, int jobId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId);

        bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasReferenceSalePersonId(IDataSession ds, int salePersonId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        /// <summary>
        /// Takes a template id and no data session, and returns line projections.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(int templateId);
    }
}
