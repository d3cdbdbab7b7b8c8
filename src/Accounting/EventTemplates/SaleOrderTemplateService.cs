/*
 * Manages sale order templates: it hands out blank template lines, turns a template into a new
 * sale order and an order back into a template, and finds, counts or clears templates that point
 * at cards, accounts, jobs, tax codes, shipping methods, referral sources, salespeople and
 * categories. CreateEventFromTemplate builds the order through the order repository, then walks
 * its lines in step with the template's lines, applying tax through the sale order service and,
 * for tax-inclusive templates, recomputing tax-exclusive unit prices. The lookup and cleanup
 * methods each build a SaleOrderTemplateQuery with one criterion and run it on the caller's data
 * session cast to IUnitOfWork. The repositories are asked for from the company file's repository
 * factory on each use.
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
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    /// <summary>
    /// Business object service for ISaleOrderTemplate, registered for ISaleOrderTemplateService and
    /// exposed through the IIntSaleOrderTemplateService endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof (ISaleOrderTemplateService), ProductCode.None, ComplianceRegion.None)]
    [EndpointContract(typeof (IIntSaleOrderTemplateService))]
    public class SaleOrderTemplateService : BusinessObjectService<ISaleOrderTemplate, ISAPISaleOrderTemplate>,
        ISAPISaleOrderTemplateService
    {
        public SaleOrderTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Like the other GetNew line methods below, it calls Authorize before asking the template
        /// repository for an empty line of one kind.
        /// </summary>
        public ISaleOrderLineTemplate GetNewLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewLine();
        }

        public ISaleOrderItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewItemLine();
        }

        public ISaleOrderFinancialLineTemplate GetNewFinancialLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewFinancialLine();
        }

        public ISaleOrderFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewFreightLine();
        }

        public ISaleOrderSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewSubTotalLine();
        }

        public ISaleOrderHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewHeaderLine();
        }

        public ISaleOrderTimeBillingLineTemplate GetNewTimeBillingLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewTimeBillingLine();
        }

        public ISaleOrderMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewMiscellaneousLine();
        }

        public ISaleOrderProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return SaleOrderTemplateRepository.GetNewProfessionalLine();
        }

        /// <summary>
        /// Positions matter here: the template must list its lines in the same order as the built
        /// order, because the line at a given position in one is read for the line at that position
        /// in the other. The unit of work serves only to read tax codes and is disposed before the
        /// order is returned.
        /// </summary>
        public ISaleOrder CreateEventFromTemplate(ISaleOrderTemplate template)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                ISaleOrder evt = SaleOrderRepository.GetNewItem((ISAPISaleOrderTemplate)template);

                var saleOrderSvc = CompanyFile.Application.CreateService<ISAPISaleOrderService>(CompanyFile);
                var taxCodeSvc = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
                // Starts empty so the ContainsKey check below still works when no template line
                // carries a tax code.
                Dictionary<int, ITaxCode> taxCodes = new Dictionary<int, ITaxCode>();
                // Deferred query: it is run again by Any and inside each Where test below, not
                // stored once.
                var taxCodeIds = template.Lines.OfType<IFinanceTaxCodeLine>().Select(i => i.TaxCodeId).Distinct();
                if (taxCodeIds.Any())
                {
                    // Loads every tax code in the company file, then keeps only those used by the
                    // template, keyed by Id for the per-line lookup.
                    taxCodes = TaxCodeRepository.GetAllItemsE(uow).Where(i => taxCodeIds.Contains(i.Id)).Cast<ITaxCode>().
                        ToDictionary(key => key.Id, value => value);
                }
                // Tax Line
                int index = 0;
                // The loop goes on over the Lines collection read at its start even though evt is
                // replaced below.
                foreach (ISaleOrderLineBase line in evt.Lines)
                {
                    var financialLine = line as ISaleOrderFinancialLine;
                    if (financialLine != null)
                    {
                        // index counts every order line, not only financial ones, so it stays
                        // aligned with template.Lines; the template line at that position must be
                        // an IFinanceTaxCodeLine or the cast throws.
                        var taxCodeId = ((IFinanceTaxCodeLine)template.Lines[index]).TaxCodeId;
                        if (taxCodeId != null)
                        {
                            if (taxCodes.ContainsKey(taxCodeId.Value))
                            {
                                var taxCode = taxCodes[taxCodeId.Value];
                                // SetTaxLocally gets the whole order plus the position of the line
                                // to change, and returns the order to use from then on.
                                var eventLineIndex = evt.Lines.IndexOf(line);
                                // For tax-inclusive templates the line's current amount goes in so
                                // tax is taken out of it; otherwise the overload without an amount
                                // is used.
                                evt = template.TaxInclusiveAmounts
                                          ? saleOrderSvc.SetTaxLocally(evt, eventLineIndex, taxCode, financialLine.Amount.Value, taxCodes)
                                          : saleOrderSvc.SetTaxLocally(evt, eventLineIndex, taxCode, taxCodes);
                                // Re-read from the returned order so the unit price and freight
                                // account changes below land on that order's line.
                                financialLine = (ISaleOrderFinancialLine)evt.Lines[eventLineIndex];
                            }
                            // Runs whenever the template line has a tax code id, even if that code
                            // was not found among the loaded codes.
                            if (template.TaxInclusiveAmounts)
                            {
                                SetItemExclusiveUnitAmount(financialLine);
                                SetTimeBillingExclusiveUnitAmount(financialLine);
                            }                                
                        }
                        // Freight lines always get the default sale order freight account, whether
                        // or not they have a tax code.
                        if (financialLine is ISaleOrderFreightLine)
                        {
                            financialLine.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.SaleOrderFreight).AccountId;
                        }
                    }
                    index++;
                }
                return evt;
            }

        }

        /// <summary>
        /// Derives the tax-exclusive unit price of an item line from its amount, unit count and
        /// percent discount. Example: Amount 90, UnitCount 2, PercentDiscount 10 gives 90 / 2 / 0.9
        /// = 50.
        /// </summary>
        private void SetItemExclusiveUnitAmount(ISaleOrderFinancialLine financialLine)
        {
            var item = financialLine as ISaleOrderItemLine;
            if (item != null)
            {
                // A 100 percent discount or zero units would divide by zero, so those lines fall
                // back to the inclusive unit price.
                if (item.PercentDiscount != 100 && item.UnitCount != decimal.Zero)
                {
                    item.UnitAmount.Value = item.Amount.Value / item.UnitCount / (1 - item.PercentDiscount / 100);
                }
                else
                {
                    item.UnitAmount.Value = item.UnitAmountInclusive.Value;
                }
                // When the exclusive and inclusive prices give the same discounted total, the
                // inclusive price is kept; with zero units both sides are zero, so this always
                // holds.
                if (item.UnitAmount.Value * item.UnitCount * (1 - (item.PercentDiscount) / 100) ==
                    item.UnitAmountInclusive.Value * item.UnitCount * (1 - (item.PercentDiscount) / 100))
                {
                    item.UnitAmount.Value = item.UnitAmountInclusive.Value;                  
                }
            }
        }

        /// <summary>
        /// Same idea for time billing lines, with no discount: Amount 100 over UnitCount 4 gives a
        /// unit price of 25.
        /// </summary>
        private void SetTimeBillingExclusiveUnitAmount(ISaleOrderFinancialLine financialLine)
        {
            var timeBilling = financialLine as ISaleOrderTimeBillingLine;
            if (timeBilling != null)
            {                
                // Zero units would divide by zero, so the inclusive unit price is used instead, or
                // zero when it has no value.
                if (timeBilling.UnitCount != decimal.Zero)
                {
                    timeBilling.UnitAmount.Value = timeBilling.Amount.Value / timeBilling.UnitCount;
                }
                else
                {
                    timeBilling.UnitAmount.Value = timeBilling.UnitAmountInclusive.GetValueOrDefault(decimal.Zero);
                }
                // Equal totals keep the inclusive price, as for item lines; zero units always give
                // equal totals.
                if (timeBilling.UnitAmount.Value * timeBilling.UnitCount == timeBilling.UnitAmountInclusive.Value * timeBilling.UnitCount)
                {
                    timeBilling.UnitAmount.Value = timeBilling.UnitAmountInclusive.Value;
                }
            }
        }

        /// <summary>
        /// Template, order and tax code repositories, each fetched from the factory by entity
        /// interface and cast to its specific repository type.
        /// </summary>
        private ISaleOrderTemplateRepository SaleOrderTemplateRepository
        {
            get
            {
                return (ISaleOrderTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrderTemplate>();
            }
        }
        private ISaleOrderRepository SaleOrderRepository
        {
            get
            {
                return (ISaleOrderRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>();
            }
        }

        private ITaxCodeRepository TaxCodeRepository
        {
            get
            {
                return (ITaxCodeRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITaxCode>();
            }
        }
        /// <summary>
        /// The repository builds a new template from the order; nothing is saved here.
        /// </summary>
        public ISaleOrderTemplate CreateTemplateFromEvent(ISaleOrder actualEvent)
        {
            return SaleOrderTemplateRepository.GetNewItem((ISAPISaleOrder)actualEvent);
        }

        /// <summary>
        /// Checks whether the order would make a valid template by validating a template built from
        /// it, without saving that template.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateTemplateFromEvent(ISaleOrder evt)
        {
            var template = this.CreateTemplateFromEvent(evt);
            var valSvc = CompanyFile.Application.CreateService<IValidationService>(CompanyFile);
            return valSvc.Validate(template);
        }

        /// <summary>
        /// Returns a duplicate of the given template made by the repository, not a blank one.
        /// </summary>
        public ISaleOrderTemplate GetNewItem(ISaleOrderTemplate template)
        {
            return SaleOrderTemplateRepository.GetDuplicateItem((ISAPISaleOrderTemplate)template);
        }

        /// <summary>
        /// Copies the order into an existing template within a summary data session opened and
        /// disposed here.
        /// </summary>
        public void CopyEventToTemplate(ISaleOrder sourceEvent, ISaleOrderTemplate destTemplate)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
            {
                SaleOrderTemplateRepository.Save2Template(uow, (ISAPISaleOrder)sourceEvent, (ISAPISaleOrderTemplate)destTemplate);
            }
        }

        /// <summary>
        /// The order must have a SourceTemplateId, and ds must be an IUnitOfWork. The template is
        /// written back only when its SaveChanges flag is true; null or false leaves it unchanged.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPISaleOrder saleOrder)
        {
            var template = (ISAPISaleOrderTemplate)GetItemById(ds, saleOrder.SourceTemplateId.Value);
            if (template.SaveChanges != null)
            {
                if (template.SaveChanges.Value)
                {
                    SaleOrderTemplateRepository.Save2Template((IUnitOfWork)ds, saleOrder, template);
                    // Copying the order alone does not store it; Update records the template
                    // changes in the same unit of work.
                    SaleOrderTemplateRepository.Update((IUnitOfWork)ds, template);
                }
            }
        }

        /// <summary>
        /// Turns tax-inclusive line amounts into net amounts. Each financial order line is paired
        /// by position with a template line whose tax code builds a tax transaction for the current
        /// date, and the effective tax is subtracted: an amount of 110 with 10 effective tax
        /// becomes 100.
        /// </summary>
        protected void CalculateLineAmount(IList<ISaleOrderLineBase> eventLines, IList<ISaleOrderLineTemplateBase> eventTemplateLines,
            bool isTaxCollected)
        {
            // Tax is always taken out of the amount, which includes it.
            bool isTaxInclusive = true;
            ITaxService taxService = new TaxService(CompanyFile);

            ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            int i = 0;

            foreach (var eventLine in eventLines)
            {
                if (eventLine is ISaleOrderFinancialLine)
                {

                    // i counts every order line so the template line at the same position is used;
                    // that line must be a financial line template.
                    var taxCodeId = ((ISaleOrderFinancialLineTemplate)eventTemplateLines[i]).TaxCodeId;
                    if (taxCodeId != null)
                    {
                        var taxCode = taxCodeService.GetItemById(taxCodeId.Value);
                        var taxTransaction = taxService.CreateTaxTransaction(taxCode, DateUtility.NowForServices(),
                            ((ISaleOrderFinancialLine)eventLine).Amount.Value, isTaxInclusive, isTaxCollected, null);

                        ((ISaleOrderFinancialLine)eventLine).Amount.Value -= taxTransaction.EffectiveTaxAmount.Value; // Calculate Net Amount
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Finds the templates for one card through the base Repository rather than the
        /// SaleOrderTemplateRepository property.
        /// </summary>
        public IEnumerable<ISAPISaleOrderTemplate> GetSaleOrderTemplatesByCard(IDataSession dataSession, int cardId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateCardIdCriterion(cardId));

            return ((ISaleOrderTemplateRepository)Repository).GetItems((IUnitOfWork)dataSession, query);

        }

        private IEnumerable<ISAPISaleOrderTemplate> GetTemplatesByShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateShippingMethodIdCriterion(shippingMethodId));

            return SaleOrderTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the shipping method on each template that uses it and saves each template through
        /// UpdateItem.
        /// </summary>
        public void RemoveShippingMethodReferencedByEventTemplates(IDataSession dataSession, int shippingMethodId)
        {
            var eventTemplates = GetTemplatesByShippingMethodId(dataSession, shippingMethodId);

            foreach (var template in eventTemplates)
            {
                ((ISaleOrderTemplate)template).ShippingMethodId = null;
                UpdateItem(dataSession, template, false);
            }
        }

        /// <summary>
        /// The integer passed in is used as a referral source id for the query criterion.
        /// </summary>
        private IEnumerable<ISAPISaleOrderTemplate> GetEventTemplatesByReferralSourceId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateReferralSourceIdCriterion(shippingMethodId));

            return SaleOrderTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the referral source on each matching template and saves it, like the shipping
        /// method cleanup above.
        /// </summary>
        public void RemoveReferralSourceReferencedByEventTemplates(IDataSession dataSession, int referralSourceId)
        {
            var eventTemplates = GetEventTemplatesByReferralSourceId(dataSession, referralSourceId);

            foreach (var template in eventTemplates)
            {
                ((ISaleOrderTemplate)template).ReferralSourceId = null;
                UpdateItem(dataSession, template, false);
            }
        }

        public IEnumerable<ISAPISaleOrderTemplate> GetSaleOrderTemplateBySalesPersonId(IDataSession ds, int salesPersonId)
        {

            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateSalesPersonIdCriterion(salesPersonId));
            return SaleOrderTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Only financial lines whose JobId matches are cleared; each template the repository
        /// returns is then saved without validation.
        /// </summary>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (var evtTemplate in SaleOrderTemplateRepository.GetOrderTemplatesByJobId((IUnitOfWork)ds, jobId))
            {
                foreach (ISaleOrderFinancialLineTemplate line in evtTemplate.Lines.OfType<ISaleOrderFinancialLineTemplate>())
                {
                    if (line.JobId == jobId)
                        line.JobId = null;
                }
                UpdateItemWithNoValidation(ds, evtTemplate);
            }
        }

        /// <summary>
        /// True when at least one template matches the category criterion.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateCategoryIdCriterion(categoryId));
            return SaleOrderTemplateRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Uses HasAnyItems, while the other reference checks below count matches and test for more
        /// than zero.
        /// </summary>
        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            SaleOrderTemplateQuery query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateAccountIdCriterion(accountId));
            return ((ISaleOrderTemplateRepository)Repository).HasAnyItems((IUnitOfWork)ds, query);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateJobIdCriterion(jobId));
            return ((ISaleOrderTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateCardIdCriterion(cardId));
            return ((ISaleOrderTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Tax code references are checked through the SaleOrderTemplateTaxCodeIdCriterion query.
        /// </summary>
        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateTaxCodeIdCriterion(taxCodeId));
            return ((ISaleOrderTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateShippingMethodIdCriterion(shippingMethodId));
            return ((ISaleOrderTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceSalePersonId(IDataSession ds, int salePersonId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateSalesPersonIdCriterion(salePersonId));
            return ((ISaleOrderTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        private IEnumerable<ISAPISaleOrderTemplate> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleOrderTemplateQuery();
            query.Add(new SaleOrderTemplateCategoryIdCriterion(categoryId));
            return SaleOrderTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the category on each template that has it and saves it without validation.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var evtTemplate in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                evtTemplate.CategoryId = null;
                UpdateItemWithNoValidation(ds, evtTemplate);
            }
        }

        /// <summary>
        /// Before a template is deleted, the sale order service removes references to it from
        /// orders whose SourceTemplateId is this template's Id, then the base delete steps run.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, ISaleOrderTemplate itemToDelete)
        {
            var saleOrderSvc = CompanyFile.Application.CreateService<ISAPISaleOrderService>(CompanyFile);

            saleOrderSvc.RemoveSaleOrderTemplateReferenceBySourceTemplateId(ds, itemToDelete.Id);

            base.OnBeforeItemDelete(ds, itemToDelete);
        }

        /// <summary>
        /// ToList reads the line projections while the summary data session is still open; the
        /// session is disposed when the using block ends.
        /// </summary>
        public IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(int templateId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(true))
            {
                return ((ISaleOrderTemplateRepository)Repository).GetSaleOrderLines(uow, templateId).ToList();
            }
        }
    }
}
