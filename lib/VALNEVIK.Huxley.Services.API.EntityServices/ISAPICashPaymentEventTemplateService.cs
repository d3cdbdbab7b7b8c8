/*
 * Declares the service-side contract for cash payment event templates, on top of the internal
 * service interface and the generic event-template service typed to ICashPaymentEventTemplate and
 * ICashPaymentEvent. Every member takes the IDataSession to work in as its first argument. The
 * members copy an actual event into a template, list templates by account or by the
 * electronic-payment group, report as a bool whether a category, account, job, card or tax code id
 * is referenced, and remove job or category references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Accounting.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the CashPaymentEventTemplate service.
    /// </summary>
    public interface ISAPICashPaymentEventTemplateService : IIntCashPaymentEventTemplateService, ISAPIEventTemplateService<ICashPaymentEventTemplate, ICashPaymentEvent>
    {
        void Save2Template(IDataSession ds, ISAPICashPaymentEvent actualEvent);

        IEnumerable<ISAPICashPaymentEventTemplate> GetCashPaymentEventTemplatesByAccount(IDataSession dataSession, int accountId);

        IEnumerable<ISAPICashPaymentEventTemplate> GetGroupWithElectronicPaymentTemplates(IDataSession dataSession);

        /// <summary>
        /// The Remove members return void, so a caller gets no count of the templates they changed.
        /// </summary>
        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        /// <summary>
        /// Each Has member answers for a single id; checking several ids takes one call per id.
        /// </summary>
        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        bool HasReferenceAccountId(IDataSession ds, int accountId);

        bool HasReferenceJobId(IDataSession ds, int jobId);

        bool HasReferenceCardId(IDataSession ds, int cardId);

        bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        /// <summary>
        /// Unlike the other write members, UpdateItem returns a template, typed
        /// ICashPaymentEventTemplate rather than the ISAPI type that the lookups return.
        /// </summary>
        ICashPaymentEventTemplate UpdateItem(IDataSession ds, ICashPaymentEventTemplate template);
    }
}
