using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    [RegisterProfiledType(typeof(IGeneralAccountingEventTemplateService), ProductCode.AR, ComplianceRegion.All)]
    [EndpointContract(typeof(IGeneralAccountingEventTemplateService))]
    public class GeneralAccountingEventTemplateService :
        EventTemplateService<IGeneralAccountingEventTemplate,
            ISAPIGeneralAccountingEventTemplate, IGeneralAccountingEvent>,
        ISAPIGeneralAccountingEventTemplateService
    {
        /// <summary>
        /// Application level constructor.
        /// </summary>
        /// <param name="companyFile">Company file</param>
        public GeneralAccountingEventTemplateService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// Gets a new template line with the default values populated.
        /// </summary>
        public IGeneralAccountingEventLineTemplate GetNewLine()
        {
            // Authorize runs first, so a caller without rights gets no default line.
            Authorize();

            return GeneralAccountingEventTemplateRepository.GetNewLine();
        }

        /// <inheritdoc/>
        public override IGeneralAccountingEvent CreateEventFromTemplate(IGeneralAccountingEventTemplate template)
        {
            // Authorize runs before any repository or service is reached.
            Authorize();

            var tAGA = (IGeneralAccountingEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIGeneralAccountingEvent>();

            var entity = tAGA.GetNewItem(template);

            var agService = CompanyFile.Application
                .CreateService<ISAPIGeneralAccountingEventService>(CompanyFile);

            var taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            // Start: Fetch all tax codes.
            var taxSourceIds = template.Lines.OfType<IFinanceTaxCodeLine>().Where(x => x.TaxCodeId.HasValue)
                .Select(x => x.TaxCodeId.Value).Distinct();

            // Tax codes are loaded once for every distinct id on the lines, so two lines sharing a
            // code cause one lookup, not two. The dictionary is also passed to SetTaxLocally.
            var taxCodes = taxCodeService.GetTaxCodesByIds(taxSourceIds.ToArray()).ToDictionary(x => x.Id, value => value);
            // End: Fetch all tax codes.

            int index = 0;

            foreach (var line in entity.Lines)
            {
                // Template lines are read by position, so the event built from the template must
                // keep the template's line count and order. A template with fewer lines than the
                // event would throw here.
                var taxCodeId = template.Lines[index].TaxCodeId;

                // An id with no loaded tax code is skipped, and the line keeps the amount copied
                // from the template with no tax worked out.
                if (taxCodeId != null && taxCodes.ContainsKey(taxCodeId.Value))
                {
                    var taxCode = taxCodes[taxCodeId.Value];

                    if (taxCode != null)
                    {
                        // This is the position of the line in the event's own list, and
                        // SetTaxLocally uses it to pick the line to change.
                        var lineIndex = entity.Lines.IndexOf(line);

                        if (template.TaxInclusiveAmounts)
                        {
                            // With tax-inclusive amounts the line's entered amount is passed so
                            // tax is taken out of it. Amount.Value throws if the amount is null.
                            agService.SetTaxLocally(entity, lineIndex, taxCode, template.IsCollected, line.Amount.Value, taxCodes);
                        }
                        else
                        {
                            // Without tax-inclusive amounts the service works the tax from the
                            // line as it stands, with no gross amount given.
                            agService.SetTaxLocally(entity, lineIndex, taxCode, template.IsCollected, taxCodes);
                        }
                    }
                }

                index++;
            }

            return entity;
        }

        /// <inheritdoc/>
        public override IGeneralAccountingEventTemplate CreateTemplateFromEvent(IGeneralAccountingEvent actualEvent)
        {
            Authorize();
            return GeneralAccountingEventTemplateRepository.GetNewItem(actualEvent);
        }

        /// <inheritdoc/>
        public override void CopyEventToTemplate(IGeneralAccountingEvent sourceEvent, IGeneralAccountingEventTemplate destTemplate)
        {
            // The edit is made inside a session opened here, and the session is disposed when the
            // copy is done.
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(false))
            {
                this.GeneralAccountingEventTemplateRepository.Save2Template(ds, sourceEvent, destTemplate);
            }
        }

        /// <summary>
        /// Save to template 
        /// </summary>
        /// <param name="ds">Data Session</param>
        /// <param name="actualEvent">Actual general accounting event</param>
        public void Save2Template(
            IDataSession ds,
            ISAPIGeneralAccountingEvent actualEvent)
        {
            // The event must come from a template. SourceTemplateId.Value throws when it has none.
            var t = (ISAPIGeneralAccountingEventTemplate)this.GetItemById(ds, actualEvent.SourceTemplateId.Value);

            // in the cases that the template is deleted, we won't save to a deleted template. 
            if (t.SaveChanges != null)
            {
                if (t.SaveChanges.Value)
                {
                    this.GeneralAccountingEventTemplateRepository.Save2Template(ds, actualEvent, t);
                    // Save2Template copies the event into the template in memory, and Update then
                    // stores it. Skipping Update loses the copy.
                    this.GeneralAccountingEventTemplateRepository.Update(ds, t);
                }
            }
        }
        
        /// <summary>
        /// Gets the repository
        /// </summary>
        private IGeneralAccountingEventTemplateRepository GeneralAccountingEventTemplateRepository
        {
            get { return (IGeneralAccountingEventTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIGeneralAccountingEventTemplate>(); }
        }

        /// <summary>
        /// Removes jobs referenced by templates
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="jobId">Job Id</param>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (var entity in GeneralAccountingEventTemplateRepository.GetGeneralAccountingTemplateByJobId(ds, jobId))
            {
                foreach (var l in entity.Lines)
                {
                    // Only lines that point at this job are cleared. Lines for other jobs in the
                    // same template stay as they are.
                    if (l.JobId == jobId)
                    {
                        l.JobId = null;
                    }
                }

                // Validation is skipped, so the template can be saved after its job was removed
                // even if other rules would now reject it.
                this.UpdateItemWithNoValidation(ds, entity);
            }
        }
        
        /// <summary>
        /// Checks if there are any templates with the given category id.
        /// </summary>
        /// <param name="ds">data session</param>
        /// <param name="categoryId">category id</param>
        /// <returns>Boolean indicating result</returns>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var q = new GeneralAccountingEventTemplateQuery();
            q.Add(new GeneralAccountingTemplateCategoryIdCriterion(categoryId));
            // A count above zero means the category is in use. This asks the template repository,
            // while the account, job and tax code checks below ask the base Repository.
            return this.GeneralAccountingEventTemplateRepository.GetItemCount(ds, q) > 0;
        }

        /// <summary>
        /// Checks if there are any template referencing a particular account
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="accountId">Account Id</param>
        /// <returns>Boolean true or false</returns>
        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var q = new GeneralAccountingEventTemplateQuery();
            q.Add(new GeneralAccountingTemplateAccountIdCriterion(accountId));
            // HasAnyItems only asks whether a match exists and does not count the matches.
            return Repository.HasAnyItems(ds, q);
        }

        /// <summary>
        /// Checks if there are any template referencing a particular job
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="jobId">Job Id</param>
        /// <returns>Boolean true or false</returns>
        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var q = new GeneralAccountingEventTemplateQuery();
            q.Add(new GeneralAccountingTemplateJobIdCriterion(jobId));
            return this.Repository.GetItemCount(ds, q) > 0;
        }

        /// <summary>
        /// Checks if there are any template referencing a TaxCode
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="taxCodeId">TaxCode Id</param>
        /// <returns>Boolean indicating result.</returns>
        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var q = new GeneralAccountingEventTemplateQuery();
            q.Add(new GeneralAccountingTemplateTaxCodeIdCriterion(taxCodeId));
            return this.Repository.GetItemCount(ds, q) > 0;
        }

        /// <summary>
        /// Gets the templates with the given category id.
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="categoryId">Category id</param>
        /// <returns>List of journal event template</returns>
        private IEnumerable<ISAPIGeneralAccountingEventTemplate> GetEventsReferenceCategoryId(
            IDataSession ds, int categoryId)
        {
            var q = new GeneralAccountingEventTemplateQuery();

            q.Add(new GeneralAccountingTemplateCategoryIdCriterion(categoryId));

            return this.GeneralAccountingEventTemplateRepository.GetItems(ds, q);
        }

        /// <summary>
        /// Removes the category from all templates referencing it.
        /// </summary>
        /// <param name="ds">current datasession</param>
        /// <param name="categoryId">category id</param>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            // The matching templates are found first, and each one is changed and saved on its own
            // in the same session.
            foreach (var entity in GetEventsReferenceCategoryId(ds, categoryId))
            {
                entity.CategoryId = null;
                // Only the template's own CategoryId is cleared. Its lines are not touched, and
                // the save skips validation.
                this.UpdateItemWithNoValidation(ds, entity);
            }
        }
    }
}
