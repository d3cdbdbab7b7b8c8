/*
 * Converts transfer-money events to and from their templates within a single company file.
 * Creating and copying are handed to repositories that are fetched from the company file's
 * repository factory each time they are used. Save2Template writes an event's values back to the
 * template it came from, but only when that template's SaveChanges flag is set to true. The
 * remaining methods find templates that reference a category or an account, and
 * RemoveCategoryReferencedByEvents clears the category from each template it finds.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    /// <summary>
    /// Service for TransferMoneyEventTemplates in the scope of a company file.
    /// </summary>
    [RegisterProfiledType(typeof (ITransferMoneyTemplateService))]
    [EndpointContract(typeof (ITransferMoneyTemplateService))]
    public class TransferMoneyTemplateService
        : EventTemplateService
            <ITransferMoneyEventTemplate, ISAPITransferMoneyEventTemplate, ITransferMoneyEvent>,
            ISAPITransferMoneyTemplateService
    {
        public TransferMoneyTemplateService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        public override ITransferMoneyEvent CreateEventFromTemplate(ITransferMoneyEventTemplate template)
        {
            return TransferMoneyEventRepository.GetNewItem(template);
        }

        public override ITransferMoneyEventTemplate CreateTemplateFromEvent(ITransferMoneyEvent actualEvent)
        {
            // The cast expects the event to also implement ISAPITransferMoneyEvent. Any other
            // implementation throws InvalidCastException here.
            return TransferMoneyTemplateRepository.GetNewItem((ISAPITransferMoneyEvent)actualEvent);
        }

        public override void CopyEventToTemplate(ITransferMoneyEvent sourceEvent, ITransferMoneyEventTemplate destTemplate)
        {
            // Both casts expect the SAPI implementations. The repository copies the event's values
            // onto the existing template rather than creating a new one.
            TransferMoneyTemplateRepository.CopyEventToTemplate((ISAPITransferMoneyEvent)sourceEvent, (ISAPITransferMoneyEventTemplate)destTemplate);
        }

        /// <summary>
        /// Leaves the template unchanged when the event has no SourceTemplateId, or when the
        /// template's SaveChanges is null or false. Only an explicit true causes a write.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPITransferMoneyEvent actualEvent)
        {
            if (actualEvent.SourceTemplateId.HasValue)
            {
                var template = (ISAPITransferMoneyEventTemplate)GetItemById(ds, actualEvent.SourceTemplateId.Value);

                if (template.SaveChanges.HasValue)
                {
                    if (template.SaveChanges.Value)
                    {
                        // The copy must come before Update so that the stored template picks up
                        // the event's current values.
                        TransferMoneyTemplateRepository.CopyEventToTemplate(actualEvent, template);
                        TransferMoneyTemplateRepository.Update(ds, template);
                    }
                }
            }
        }

        #region Helper Objects

        private ITransferMoneyTemplateRepository TransferMoneyTemplateRepository
        {
            // Resolved through the factory on every access instead of being cached, then cast to
            // the transfer-money-specific repository interface.
            get { return (ITransferMoneyTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITransferMoneyEventTemplate>(); }
        }

        private ITransferMoneyEventRepository TransferMoneyEventRepository
        {
            get { return (ITransferMoneyEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITransferMoneyEvent>(); }
        }

        #endregion

        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new TransferMoneyTemplateQuery();
            query.Add(new TransferMoneyTemplateCategoryIdCriterion(categoryId));
            // Counts every matching template just to test for more than zero.
            // HasReferenceAccountId below asks the repository only whether any match exists.
            return Repository.GetItemCount(ds, query) > 0;
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new TransferMoneyTemplateQuery();
            query.Add(new TransferMoneyTemplateAccountIdCriterion(accountId));
            return Repository.HasAnyItems(ds, query);
        }

        /// <summary>
        /// Has no access modifier, so it is private. It uses the same category criterion as
        /// HasEventsReferenceCategoryId but returns the templates themselves.
        /// </summary>
        IEnumerable<ISAPITransferMoneyEventTemplate> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new TransferMoneyTemplateQuery();
            query.Add(new TransferMoneyTemplateCategoryIdCriterion(categoryId));
            return TransferMoneyTemplateRepository.GetItems(ds, query);
        }

        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var referencingEvents = GetEventsReferenceCategoryId(ds, categoryId);

            foreach (var eventTemplate in referencingEvents)
            {
                // Each matching template loses its category and is updated individually. Nothing
                // happens when no template references the category.
                eventTemplate.CategoryId = null;
                UpdateItemWithNoValidation(ds, eventTemplate);
            }
        }
    }
}
