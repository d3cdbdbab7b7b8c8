/*
 * Manages cash payment event templates: it turns templates into events and events back into
 * templates, and it finds, checks or clears references from templates to accounts, jobs,
 * categories, cards and tax codes. Repositories come from the company file's repository factory on
 * every access, and the query methods run inside the caller's data session, cast to a unit of
 * work. CreateEventFromTemplate has the repository build the event, copies the electronic payment
 * grouping property across, and then recomputes tax line by line through the cash payment service,
 * using tax codes fetched in one batch.
 */
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    [RegisterProfiledType(typeof(ICashPaymentEventTemplateService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICashPaymentEventTemplateService))]
    public class CashPaymentEventTemplateService : 
        EventTemplateService<ICashPaymentEventTemplate, ISAPICashPaymentEventTemplate, ICashPaymentEvent>,
        ISAPICashPaymentEventTemplateService,
        ICashPaymentEventTemplateService
    {
        /// <summary>
        /// Key under which the grouping flag sits in both the template's and the event's property
        /// dictionaries.
        /// </summary>
        private const string GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY = "GroupWithElectronicPayments";

        public CashPaymentEventTemplateService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }
  
        public ICashPaymentEventLineTemplate GetNewLine()
        {
            // Authorize is called first here and in GetNewFinanceChargeLine; the other members in
            // this class don't call it directly.
            Authorize();
            return CashPaymentEventTemplateRepository.GetNewLine();
        }
        
        public ICashPaymentEventFinanceChargeLineTemplate GetNewFinanceChargeLine()
        {
            Authorize();
            return CashPaymentEventTemplateRepository.GetNewFinanceChargeLine();
        }

        public override ICashPaymentEvent CreateEventFromTemplate(ICashPaymentEventTemplate template)
        {
            // From here on, the event's lines are taken to match the template's lines one for one,
            // in the same order.
            var evnt = CashPaymentEventRepository.GetNewItem((ISAPICashPaymentEventTemplate)template);

            CopyTemplatePropertiesToEvent((ISAPICashPaymentEventTemplate)template, (ISAPICashPaymentEvent)evnt);
            //We need to force update the tax as the amount might be different from the template after discount service
            var cashpaymentService = CompanyFile.Application.CreateService<ISAPICashPaymentEventService>(CompanyFile);
            var taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            // Distinct means each tax code is requested only once; for example, template lines
            // with codes 4, 4 and 7 give the ids {4, 7} in a single call.
            var taxCodeIds = (from x in template.Lines.OfType<IFinanceTaxCodeLine>()
                where x.TaxCodeId.HasValue
                select x.TaxCodeId.Value).Distinct();
            // Keyed by Id so that each line can look up its tax code without another service call.
            var taxCodeDict = taxCodeService
                .GetTaxCodesByIds(taxCodeIds.ToArray())
                .ToDictionary(x => x.Id, value => value);
            // tempIndex walks template.Lines in step with evnt.Lines. This needs the template to
            // have at least as many lines as the event, and each template line to implement
            // IFinanceTaxCodeLine, or the cast below fails.
            var tempIndex = 0;
            foreach (var evntLine in evnt.Lines)
            {
                var taxCodeId = ((IFinanceTaxCodeLine)template.Lines[tempIndex]).TaxCodeId;
                // A line with no tax code, or whose code was not returned by the tax code service,
                // keeps the tax that the repository gave it.
                if (taxCodeId != null && taxCodeDict.ContainsKey(taxCodeId.Value))
                {
                    var taxCode = taxCodeDict[taxCodeId.Value];
                    if (taxCode != null)
                    {
                        // The lineIndex tells SetTaxLocally which event line to update.
                        int lineIndex = evnt.Lines.IndexOf(evntLine);
                        // Tax-inclusive templates call the overload that also takes the line's
                        // current amount; the other overload gets no amount.
                        if (template.TaxInclusiveAmounts)
                        {
                            cashpaymentService.SetTaxLocally(evnt, lineIndex, taxCode, evntLine.Amount.Value, taxCodeDict);
                        }
                        else
                        {
                            cashpaymentService.SetTaxLocally(evnt, lineIndex, taxCode, taxCodeDict);
                        }
                    }
                }

                tempIndex++;
            }

            return evnt;
        }

        public override ICashPaymentEventTemplate CreateTemplateFromEvent(ICashPaymentEvent actualEvent)
        {
            // The repository builds the new template from the event.
            return CashPaymentEventTemplateRepository.GetNewItem((ISAPICashPaymentEvent)actualEvent);
        }

        public override void CopyEventToTemplate(ICashPaymentEvent sourceEvent, ICashPaymentEventTemplate destTemplate)
        {
            // The summary data session is disposed as soon as the copy returns.
            using (var ds = CompanyFile.GetSummaryDataSession())
            {
                CashPaymentEventTemplateRepository.Save2Template(ds, (ISAPICashPaymentEvent)sourceEvent, (ISAPICashPaymentEventTemplate)destTemplate);
            }            
        }

        public void Save2Template(IDataSession ds, ISAPICashPaymentEvent actualEvent)
        {
            // The event must carry SourceTemplateId; reading .Value on a null id throws
            // InvalidOperationException.
            ISAPICashPaymentEventTemplate srcTemplate =
                (ISAPICashPaymentEventTemplate)GetItemById(ds, actualEvent.SourceTemplateId.Value);
            // A null or false SaveChanges leaves the source template untouched.
            if (srcTemplate.SaveChanges.HasValue && srcTemplate.SaveChanges.Value == true)
            {
                // Copies the event into the template, then Update stores it, both in the caller's
                // session.
                CashPaymentEventTemplateRepository.Save2Template((IUnitOfWork)ds, actualEvent, srcTemplate);
                CashPaymentEventTemplateRepository.Update((IUnitOfWork)ds, srcTemplate);
            }
        }

        private ICashPaymentEventTemplateRepository CashPaymentEventTemplateRepository
        {
            // Cast from the generic repository so that template-specific calls such as
            // Save2Template and GetNewLine are available.
            get { return (ICashPaymentEventTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEventTemplate>(); }
        }

        private ICashPaymentEventRepository CashPaymentEventRepository
        {
            get { return (ICashPaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEvent>(); }
        }

        private static void CopyTemplatePropertiesToEvent(ISAPICashPaymentEventTemplate template, ISAPICashPaymentEvent evt)
        {
            // When the template lacks the key, the event's own value, if any, is left as it is.
            if (template.Properties.ContainsKey(GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY))
            {
                var groupWithElectronicPaymentProperty = template.Properties[GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY];
                // Overwriting an existing key, or adding a missing one, leaves the event with the
                // template's value either way.
                if (evt.Properties.ContainsKey(GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY))
                    evt.Properties[GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY] = groupWithElectronicPaymentProperty;
                else
                    evt.Properties.Add(GROUP_WITH_ELECTRONIC_PAYMENTS_PROPERTY_KEY, groupWithElectronicPaymentProperty);
            }
        }

        public IEnumerable<ISAPICashPaymentEventTemplate> GetCashPaymentEventTemplatesByAccount(IDataSession dataSession, int accountId)
        {
            // Returns every template matched by the account criterion, run in the given session.
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentEventTemplateAccountIdCriterion(accountId));
            return CashPaymentEventTemplateRepository.GetItems((IUnitOfWork)dataSession, query);
        }

        public IEnumerable<ISAPICashPaymentEventTemplate> GetGroupWithElectronicPaymentTemplates(IDataSession dataSession)
        {
            // The criterion takes no argument; the repository's query decides which templates
            // count as grouped with electronic payments.
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentEventTemplateGroupWithElectronicPaymentsCriterion());
            return CashPaymentEventTemplateRepository.GetItems((IUnitOfWork)dataSession, query);
        }

        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            // Only the lines whose JobId equals jobId are cleared; other lines keep their jobs.
            foreach (var template in CashPaymentEventTemplateRepository.GetCashPaymentTemplateByJobId((IUnitOfWork)ds, jobId))
            {
                foreach (var line in template.Lines)
                {
                    if (line.JobId == jobId)
                    {
                        line.JobId = null;
                    }
                }
                
                // Saving without validation lets the template be stored even if clearing the job
                // leaves it in a state that validation would reject.
                UpdateItemWithNoValidation(ds, template);
            }
        }

        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentTemplateCategoryIdCriterion(categoryId));
            // These reference checks use the base Repository cast to the template repository, and
            // test whether the count is greater than zero.
            return ((ICashPaymentEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentEventTemplateAccountIdCriterion(accountId));
            // HasAnyItems answers yes or no directly, without a count.
            return ((ICashPaymentEventTemplateRepository)Repository).HasAnyItems((IUnitOfWork)ds, query);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentTemplateJobIdCriterion(jobId));
            return ((ICashPaymentEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentTemplateCardIdCriterion(cardId));
            return ((ICashPaymentEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentTemplateTaxCodeIdCriterion(taxCodeId));
            return ((ICashPaymentEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Shares its criterion with HasEventsReferenceCategoryId, but returns the templates
        /// themselves so they can be changed.
        /// </summary>
        private IEnumerable<ISAPICashPaymentEventTemplate> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new CashPaymentEventTemplateQuery();
            query.Add(new CashPaymentTemplateCategoryIdCriterion(categoryId));
            return ((ICashPaymentEventTemplateRepository)Repository).GetItems((IUnitOfWork)ds, query);
        }

        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var template in GetEventsReferenceCategoryId(ds, categoryId))
            {
                // Clears the category on the whole template and then saves it without validation,
                // as RemoveJobReferencedByEvents does.
                template.CategoryId = null;
                UpdateItemWithNoValidation(ds, template);
            }
        }

        public ICashPaymentEventTemplate UpdateItem(IDataSession ds, ICashPaymentEventTemplate template)
        {
            // The validation results from the overload are thrown away, so the caller gets only
            // the returned template.
            IEnumerable<IValidationResult> validationResult;
            return UpdateItem(ds, template, out validationResult, true);
        }
    }
}
