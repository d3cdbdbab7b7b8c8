/*
 * Declares the service-side contract for sale event templates. It is built on
 * ISAPIEventTemplateService<ISaleEventTemplate, ISaleEvent> rather than
 * ISAPIBusinessObjectService, so it is typed on both the template and its event. Save2Template
 * captures an ISAPISaleEvent into a template, and the lookup members find templates by card or
 * salesperson. The Has…/Remove… members check or clear references to shipping methods, referral
 * sources, jobs, categories, accounts and tax codes. GetSaleEventLines is the only member that
 * works without a data session.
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
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Events.EventTemplates;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.Accounting.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the SaleEventTemplate service.
    /// </summary>
    public interface ISAPISaleEventTemplateService : IIntSaleEventTemplateService, ISAPIEventTemplateService<ISaleEventTemplate, ISaleEvent>
    {
        /// <summary>
        /// The event is taken as ISAPISaleEvent, the service-side type, not the ISaleEvent that the
        /// base interface is parameterised on.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPISaleEvent actualEvent);

        IEnumerable<ISAPISaleEventTemplate> GetSaleEventTemplatesByCard(IDataSession dataSession, int cardId);

        void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId);

        /// <summary>
        /// Referral sources appear in the sale template contracts but not in the purchase ones.
        /// </summary>
        void RemoveReferralSourceReferencedByEventTemplate(IDataSession dataSession, int referralSourceId);

        /// <summary>
        /// Returns every template for one salesperson id as ISAPISaleEventTemplate items, alongside
        /// the bool-only HasReferenceSalePersonId check.
        /// </summary>
        IEnumerable<ISAPISaleEventTemplate> GetSaleEventTemplateBySalesPersonId(IDataSession ds, int salesPersonId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        bool HasReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceJobId(IDataSession ds, int jobId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId);

        bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        /// <summary>
        /// The parameter is named salePersonId here but salesPersonId in
        /// GetSaleEventTemplateBySalesPersonId; both are a single int id.
        /// </summary>
        bool HasReferenceSalePersonId(IDataSession ds, int salePersonId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        /// <summary>
        /// Takes only a template id and no IDataSession, so the lines are read outside any session
        /// the caller holds; it returns line projections rather than full line objects.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(int templateId);
    }
}
