/*
 * Turns purchase event templates into purchase events and back, and keeps templates consistent
 * when a referenced job, category or shipping method is removed. Building an event from a template
 * takes a new event from the repository, applies default accounts, fetches all the template's tax
 * codes in one batch and then walks the lines applying tax. For tax-inclusive templates it also
 * derives exclusive unit amounts. The Has… methods run a single-criterion template query and
 * report whether anything matches, while the Remove… methods clear the reference and save each
 * matching template.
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
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    [RegisterProfiledType(typeof(IPurchaseEventTemplateService))]
    [EndpointContract(typeof(IIntPurchaseEventTemplateService))]
    public class PurchaseEventTemplateService : EventTemplateService<IPurchaseEventTemplate, ISAPIPurchaseEventTemplate, IPurchaseEvent>, ISAPIPurchaseEventTemplateService
    {
        /// <summary>
        /// Both repository properties fetch from the factory on every access and cast to the
        /// purchase-specific interface, so the factory must return that type for these entity keys.
        /// </summary>
        private IPurchaseEventRepository PurchaseEventRepository
        {
            get { return (IPurchaseEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>(); }
        }

        private IPurchaseEventTemplateRepository PurchaseEventTemplateRepository
        {
            get { return (IPurchaseEventTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEventTemplate>(); }
        }

        public PurchaseEventTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }

        public override IPurchaseEvent CreateEventFromTemplate(IPurchaseEventTemplate template)
        {
            // The repository builds the event, with its lines, from the template's contents.
            var purchaseEvent = PurchaseEventRepository.GetNewItem((ISAPIPurchaseEventTemplate)template);
            // The header account from the template is replaced by the company's default purchase
            // event account.
            purchaseEvent.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PurchaseEventAccount).AccountId;

            var eventService = CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            var taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            int index = 0;
            // Template lines without a tax code are skipped. For example, codes 3, 3, 7 and one
            // null lead to a single fetch of [3, 7], keyed by Id.
            IEnumerable<int> taxCodeIds = template.Lines
                .OfType<IFinanceTaxCodeLine>()
                .Where(x => x.TaxCodeId != null)
                .Select(x => x.TaxCodeId.GetValueOrDefault());
            var taxCodesById = taxCodeService.GetTaxCodesByIds(taxCodeIds.Distinct().ToArray())
                .ToDictionary(x => x.Id, value => value);

            // The loop assumes the event's lines match template.Lines position by position,
            // because index is used to read the template line that pairs with each event line.
            foreach(var line in purchaseEvent.Lines)
            {
                if (line is IPurchaseEventFinancialLine)
                {
                    var financialLine = (IPurchaseEventFinancialLine)line;
                    // set tax
                    int? taxCodeId = ((IFinanceTaxCodeLine)template.Lines[index]).TaxCodeId;
                    if (taxCodeId != null)
                    {
                        var taxCode = taxCodesById[taxCodeId.Value];
                        if (taxCode != null)
                        {
                            // The position is looked up again in the event's own list because
                            // SetTax takes a line index rather than the line itself.
                            int lineIndex = purchaseEvent.Lines.IndexOf(financialLine);
                            // For tax-inclusive templates, the line's current Amount is also
                            // handed to SetTax. Otherwise the overload without an amount is used.
                            if (template.TaxInclusiveAmounts)
                                eventService.SetTax(purchaseEvent, lineIndex, taxCode, financialLine.Amount.Value);
                            else
                                eventService.SetTax(purchaseEvent, lineIndex, taxCode);
                        }
                        // This runs whenever the template line had a tax code id, even if the
                        // dictionary held a null tax code for it.
                        if (template.TaxInclusiveAmounts)
                            SetItemExclusiveUnitAmount(financialLine);
                    }
                    // reset the account for freight line to use the Global purchase freight account, ref: B1-27832
                    if (line is IPurchaseEventFreightLine)
                        ((IPurchaseEventFreightLine)line).AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PurchasesEventFreightPayableAccount).AccountId;
                }
                // Non-financial lines also advance index, which keeps it aligned with
                // template.Lines.
                index++;
            }

            return purchaseEvent;
        }

        /// <summary>
        /// Only item lines are changed. The exclusive unit price is worked back from the line
        /// Amount left by SetTax by undoing the unit count and the discount. For example, Amount
        /// 90, UnitCount 2 and 10% discount give 90 / 2 / 0.9 = 50.
        /// </summary>
        private void SetItemExclusiveUnitAmount(IPurchaseEventFinancialLine financialLine)
        {
            var itemline = financialLine as IPurchaseEventItemLine;
            if(itemline != null)
            {
                // A 100% discount or zero units would divide by zero, so in those cases the
                // inclusive unit amount is copied instead.
                if (itemline.PercentDiscount != 100M && itemline.UnitCount != 0M)
                    itemline.UnitAmount.Value = itemline.Amount.Value / itemline.UnitCount / (1M - itemline.PercentDiscount / 100M);
                else
                    itemline.UnitAmount.Value = itemline.UnitAmountInclusive.Value;
                // Ref: B1-96666
                if (((itemline.UnitAmount.Value * itemline.UnitCount) * (1M - itemline.PercentDiscount / 100M)) == ((itemline.UnitAmountInclusive.Value * itemline.UnitCount) * (1M - itemline.PercentDiscount / 100M)))
                    itemline.UnitAmount.Value = itemline.UnitAmountInclusive.Value;
            }
        }

        public override IPurchaseEventTemplate CreateTemplateFromEvent(IPurchaseEvent actualEvent)
        {
            return PurchaseEventTemplateRepository.GetNewItem((ISAPIPurchaseEvent)actualEvent);
        }

        public override void CopyEventToTemplate(IPurchaseEvent sourceEvent, IPurchaseEventTemplate destTemplate)
        {
            // The summary session exists only for the duration of this save and is disposed
            // immediately afterwards.
            using (var dataSession = CompanyFile.GetSummaryDataSession(false))
            {
                PurchaseEventTemplateRepository.Save2Template(dataSession, (ISAPIPurchaseEvent)sourceEvent, (ISAPIPurchaseEventTemplate)destTemplate);
            }
        }

        /// <summary>
        /// actualEvent.SourceTemplateId must have a value, because .Value throws otherwise. The
        /// template is loaded in the caller's session, and ds must also implement IUnitOfWork for
        /// the repository casts.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPIPurchaseEvent actualEvent)
        {
            var template = (ISAPIPurchaseEventTemplate)GetItemById(ds, actualEvent.SourceTemplateId.Value);
            // The template is overwritten and updated only when SaveChanges is explicitly true. A
            // null or false flag leaves it untouched.
            if (template.SaveChanges.HasValue && template.SaveChanges.Value)
            {
                PurchaseEventTemplateRepository.Save2Template((IUnitOfWork)ds, actualEvent, template);
                PurchaseEventTemplateRepository.Update((IUnitOfWork)ds, template);
            }
        }

        /// <summary>
        /// Each line factory calls Authorize before asking the repository for a blank line template
        /// of its kind.
        /// </summary>
        public IPurchaseEventLineTemplate GetNewLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewLine();
        }

        public IPurchaseEventItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewItemLine();
        }

        public IPurchaseEventFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewFreightLine();
        }

        public IPurchaseEventMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewMiscellaneousLine();
        }

        public IPurchaseEventProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewProfessionalLine();
        }

        public IPurchaseEventHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewHeaderLine();
        }

        public IPurchaseEventSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return PurchaseEventTemplateRepository.GetNewSubTotalLine();
        }

        /// <summary>
        /// This reaches the repository through the base Repository property cast to the purchase
        /// interface, not through the PurchaseEventTemplateRepository property.
        /// </summary>
        public IEnumerable<ISAPIPurchaseEventTemplate> GetPurchaseEventTemplatesByCard(IDataSession dataSession, int cardId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateCardIdCriterion(cardId));
            return ((IPurchaseEventTemplateRepository)Repository).GetItems((IUnitOfWork)dataSession, query);
        }

        private IEnumerable<ISAPIPurchaseEventTemplate> GetEventTemplatesByShippingMethodId(IDataSession dataSession, int shippingMethodId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateShippingMethodIdCriterion(shippingMethodId));
            return PurchaseEventTemplateRepository.GetItems((IUnitOfWork)dataSession, query);
        }

        /// <summary>
        /// Every template using the shipping method has it cleared and is saved through UpdateItem,
        /// with false as the final argument.
        /// </summary>
        public void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId)
        {
            foreach (var purchaseEventTemplate in GetEventTemplatesByShippingMethodId(dataSession, shippingMethodId))
            {
                purchaseEventTemplate.ShippingMethodId = null;
                UpdateItem(dataSession, purchaseEventTemplate, false);
            }
        }

        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            // Only financial lines pointing at the job are cleared. Other lines and other jobs
            // stay as they are, and each template is then saved without validation.
            foreach (var template in PurchaseEventTemplateRepository.GetPurchaseTemplatesByJobId((IUnitOfWork)ds, jobId))
            {
                foreach (var line in template.Lines.OfType<IPurchaseEventFinancialLineTemplate>())
                {
                    if (line.JobId == jobId)
                        line.JobId = null;
                }
                UpdateItemWithNoValidation(ds, template);
            }
        }

        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateCategoryIdCriterion(categoryId));
            // This is true when at least one template matches the category criterion.
            return 0 < PurchaseEventTemplateRepository.GetItemCount((IUnitOfWork)ds, query);
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateAccountIdCriterion(accountId));
            // Unlike the other checks, this one uses HasAnyItems instead of comparing a count with
            // zero.
            return ((IPurchaseEventTemplateRepository)Repository).HasAnyItems((IUnitOfWork)ds, query);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateJobIdCriterion(jobId));
            return ((IPurchaseEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateCardIdCriterion(cardId));
            return ((IPurchaseEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateTaxCodeIdCriterion(taxCodeId));
            return ((IPurchaseEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateShippingMethodIdCriterion(shippingMethodId));
            return ((IPurchaseEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }


        private IEnumerable<ISAPIPurchaseEventTemplate> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseEventTemplateQuery();
            query.Add(new PurchaseEventTemplateCategoryIdCriterion(categoryId));
            return PurchaseEventTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Each matching template has its header CategoryId cleared and is saved without
        /// validation.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var template in GetEventsReferenceCategoryId(ds, categoryId))
            {
                template.CategoryId=null;
                UpdateItemWithNoValidation(ds, template);
            }
        }
    }
}
