/*
 * Declares the service-side contract for sale order templates, over IIntSaleOrderTemplateService
 * and ISAPIBusinessObjectService<ISaleOrderTemplate>. Save2Template stores a live ISAPISaleOrder
 * as template data within a session, and the lookups return templates by card or salesperson. The
 * Has…/Remove… members check or clear references by a single id each. GetSaleOrderLines reads a
 * template's lines without any session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the SaleOrderTemplate service.
    /// </summary>
    public interface ISAPISaleOrderTemplateService : IIntSaleOrderTemplateService, ISAPIBusinessObjectService<ISaleOrderTemplate>
    {
        /// <summary>
        /// Takes the service-side ISAPISaleOrder, so a public ISaleOrder must be cast before it is
        /// passed.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPISaleOrder saleOrder);

        IEnumerable<ISAPISaleOrderTemplate> GetSaleOrderTemplatesByCard(IDataSession dataSession, int cardId);

        /// <summary>
        /// The two removals here use the plural "EventTemplates", unlike the singular names in the
        /// sale event and purchase template contracts.
        /// </summary>
        void RemoveShippingMethodReferencedByEventTemplates(IDataSession dataSession, int shippingMethodId);

        void RemoveReferralSourceReferencedByEventTemplates(IDataSession dataSession, int referralSourceId);

        /// <summary>
        /// Returns the templates themselves for one salesperson, while HasReferenceSalePersonId
        /// below only reports whether any exist.
        /// </summary>
        IEnumerable<ISAPISaleOrderTemplate> GetSaleOrderTemplateBySalesPersonId(IDataSession ds, int salesPersonId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        /// <summary>
        /// The HasReference… checks return only a bool; for accounts, cards and tax codes, no
        /// Remove… is declared here.
        /// </summary>
        bool HasReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceJobId(IDataSession ds, int jobId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId);

        bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        bool HasReferenceSalePersonId(IDataSession ds, int salePersonId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        /// <summary>
        /// The parameter is a template id even though the method name matches the sale order
        /// service's GetSaleOrderLines; it takes no session.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(int templateId);
    }
}
