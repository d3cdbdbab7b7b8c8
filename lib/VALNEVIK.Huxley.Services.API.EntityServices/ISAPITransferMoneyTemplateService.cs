/*
 * Declares the service-side contract for transfer-money templates. It is built on
 * ISAPIEventTemplateService<ITransferMoneyEventTemplate, ITransferMoneyEvent>, so it is typed on
 * both the template and its event. Beyond that base, it only stores a live transfer as a template
 * and checks or clears references to categories and accounts.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Accounting.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the TransferMoneyTemplate service.
    /// </summary>
    public interface ISAPITransferMoneyTemplateService : IIntTransferMoneyTemplateService, ISAPIEventTemplateService<ITransferMoneyEventTemplate, ITransferMoneyEvent>
    {
        /// <summary>
        /// Takes the service-side ISAPITransferMoneyEvent rather than the ITransferMoneyEvent that
        /// the base interface is parameterised on.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPITransferMoneyEvent actualEvent);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        /// <summary>
        /// Bool-only; no account removal is declared here, only the category one below.
        /// </summary>
        bool HasReferenceAccountId(IDataSession ds, int accountId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);
    }
}
