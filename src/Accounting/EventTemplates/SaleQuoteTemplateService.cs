/*
 * Turns sale quote templates into new sale quotes and back, and keeps templates in step when
 * records they point to (shipping methods, referral sources, jobs, categories) are removed.
 * Building a quote from a template loads the tax codes the template uses once, walks the new
 * quote's lines alongside the template's lines by position, applies tax per financial line, and,
 * for tax-inclusive templates, works out exclusive unit prices. Reference checks and clean-ups
 * each build a SaleQuoteTemplateQuery with one criterion and run it through the template
 * repository in the caller's data session. Repositories are fetched from the company file's
 * factory on each use.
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
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Extensions;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Queries.Common;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Entities;
using Entity = VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    /// <summary>
    /// The attributes tie this class to ISaleQuoteTemplateService for ProductCode.Corporate and
    /// ComplianceRegion.Generic, and to IIntSaleQuoteTemplateService as its endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof(ISaleQuoteTemplateService), ProductCode.Corporate, ComplianceRegion.Generic)]
    [EndpointContract(typeof(IIntSaleQuoteTemplateService))]
    public class SaleQuoteTemplateService : BusinessObjectService<ISaleQuoteTemplate, ISAPISaleQuoteTemplate>, ISAPISaleQuoteTemplateService
    {
        public SaleQuoteTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Each GetNew...Line method here calls Authorize before asking the template repository for
        /// a blank line of its kind, so an unauthorised caller never gets a line.
        /// </summary>
        public ISaleQuoteLineTemplate GetNewLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewLine();
        }

        public Entity.Lines.ISaleQuoteItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewItemLine();
        }

        public Entity.Lines.ISaleQuoteFinancialLineTemplate GetNewFinancialLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewFinancialLine();
        }

        public ISaleQuoteFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewFreightLine();
        }

        public Entity.Lines.ISaleQuoteSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewSubTotalLine();
        }

        public ISaleQuoteHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewHeaderLine();
        }

        public Entity.Lines.ISaleQuoteTimeBillingLineTemplate GetNewTimeBillingLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewTimeBillingLine();
        }

        public Entity.Lines.ISaleQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewMiscellaneousLine();
        }

        public Entity.Lines.ISaleQuoteProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return this.SaleQuoteTemplateRepository.GetNewProfessionalLine();
        }

        /// <summary>
        /// Precondition: the new quote's lines line up one for one, in order, with template.Lines,
        /// because tax codes are read from the template line at the same index. The unit of work is
        /// disposed on return, and the built quote is returned to the caller.
        /// </summary>
        public ISaleQuote CreateEventFromTemplate(ISaleQuoteTemplate template)
        {
            using (IUnitOfWork unitOfWork = this.CompanyFile.GetNewUnitOfWork(false))
            {
                ISaleQuote actualEvent = this.SaleQuoteRepository.GetNewItem((ISAPISaleQuoteTemplate)template);

                var saleQuoteService = CompanyFile.Application.CreateService<ISAPISaleQuoteService>(CompanyFile);

                // Tax codes are loaded in one query, keyed by id, so the loop below does no lookup
                // per line; an empty dictionary stands if no template line carries a tax code.
                IDictionary<int, ITaxCode> taxCodeDictionary = new Dictionary<int, ITaxCode>();
                // Distinct keeps the Contains filter small when many lines share a code, e.g. ids
                // 3, 3, 5 become 3, 5.
                var taxCodeIds = template.Lines.OfType<IFinanceTaxCodeLine>().Select(i => i.TaxCodeId).Distinct();
                // Skips the repository read entirely when the template has no tax-code lines.
                if (taxCodeIds.Any())
                {
                    taxCodeDictionary =
                        TaxCodeRepository
                            .GetAllItemsE(unitOfWork).Where(i => taxCodeIds.Contains(i.Id))
                            .Cast<ITaxCode>()
                            .ToDictionary(key => key.Id, value => value);
                }

                // Counts every event line, financial or not, so it stays the index of the matching
                // template line.
                int currentLineIndex = 0;
                foreach (Entity.Lines.ISaleQuoteLineBase eventLine in actualEvent.Lines)
                {
                    Entity.Lines.ISaleQuoteFinancialLine financialLine = eventLine as Entity.Lines.ISaleQuoteFinancialLine;

                    if (financialLine != null)
                    {
                        // The template line at the same position must implement
                        // IFinanceTaxCodeLine, or this cast throws InvalidCastException.
                        var templateTaxCodeId = ((IFinanceTaxCodeLine)template.Lines[currentLineIndex]).TaxCodeId;
                        if (templateTaxCodeId.HasValue)
                        {
                            // A tax code id that did not come back from the repository skips tax
                            // setup, but the unit amounts below are still recalculated.
                            if (taxCodeDictionary.ContainsKey(templateTaxCodeId.Value))
                            {
                                var taxCode = taxCodeDictionary[templateTaxCodeId.Value];
                                // The position is taken from the current actualEvent, since
                                // SetTaxLocally returns the event that replaces it on each pass.
                                var lineIndex = actualEvent.Lines.IndexOf(financialLine);
                                // For tax-inclusive templates the line's current Amount is passed
                                // as well; otherwise the overload without an amount is used.
                                actualEvent = template.TaxInclusiveAmounts
                                                  ? saleQuoteService.SetTaxLocally(actualEvent,
                                                                                   lineIndex,
                                                                                   taxCode,
                                                                                   financialLine.Amount.Value,
                                                                                   taxCodeDictionary)
                                                  : saleQuoteService.SetTaxLocally(actualEvent,
                                                                                   lineIndex,
                                                                                   taxCode,
                                                                                   taxCodeDictionary);
                            }

                            // Unit amounts are re-derived only for tax-inclusive templates whose
                            // line has a tax code; only item and time billing lines are changed,
                            // as each helper ignores other line kinds.
                            if (template.TaxInclusiveAmounts)
                            {
                                this.SetItemExclusiveUnitAmount(financialLine);

                                this.SetTimeBillingExclusiveUnitAmount(financialLine);
                            }
                        }
                        

                        // Freight lines are handled only inside the financial branch, so a freight
                        // line gets its account only when it is also a financial line.
                        Entity.Lines.ISaleQuoteFreightLine freightLine = eventLine as Entity.Lines.ISaleQuoteFreightLine;
                        if (freightLine != null)
                        {
                            // The freight line's account is replaced by the company's default
                            // freight income account, whatever account the template line held.
                            financialLine.AccountId = CompanyFile.DefaultAccountSettingsService
                                    .GetDefaultAccount(DefaultAccountSettingType.DefaultFreightIncomeAccount).AccountId;
                        }
                    }

                    currentLineIndex++;
                }

                return actualEvent;
            }
        }

        /// <summary>
        /// Derives the unit price from the line amount, undoing the discount. Example: Amount 90,
        /// UnitCount 2, PercentDiscount 10 gives 90 / 2 / 0.9 = 50.
        /// </summary>
        private void SetItemExclusiveUnitAmount(Entity.Lines.ISaleQuoteFinancialLine financialLine)
        {
            Entity.Lines.ISaleQuoteItemLine itemLine = financialLine as Entity.Lines.ISaleQuoteItemLine;
            if (itemLine != null)
            {
                // A 100% discount would divide by zero in (1 - 100/100), as would a zero unit
                // count, so those cases keep the inclusive unit amount instead.
                if (itemLine.PercentDiscount != 100m && itemLine.UnitCount != 0)
                {
                    itemLine.UnitAmount.Value = itemLine.Amount.Value / itemLine.UnitCount /
                                               (1 - itemLine.PercentDiscount / 100);
                }
                else
                {
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }

                // When the derived and inclusive unit prices give the same line total, the
                // inclusive value is kept, which drops digits left over from the division; with
                // zero units or a full discount both sides are zero, so this always applies.
                if (itemLine.UnitAmount.Value * itemLine.UnitCount * (1 - itemLine.PercentDiscount / 100) ==
                    itemLine.UnitAmountInclusive.Value * itemLine.UnitCount * (1 - itemLine.PercentDiscount / 100))
                {
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }
            }
        }

        /// <summary>
        /// Same idea as the item helper without a discount. Example: Amount 150 over 3 units gives
        /// a unit amount of 50.
        /// </summary>
        private void SetTimeBillingExclusiveUnitAmount(Entity.Lines.ISaleQuoteFinancialLine financialLine)
        {
            Entity.Lines.ISaleQuoteTimeBillingLine timeBillingLine =
                financialLine as Entity.Lines.ISaleQuoteTimeBillingLine;
            if (timeBillingLine != null)
            {
                // A zero unit count would divide by zero, so the inclusive unit amount is used, or
                // 0 when it has no value.
                if (timeBillingLine.UnitCount != 0)
                {
                    timeBillingLine.UnitAmount.Value = timeBillingLine.Amount.Value / timeBillingLine.UnitCount;
                }
                else
                {
                    timeBillingLine.UnitAmount.Value = timeBillingLine.UnitAmountInclusive.GetValueOrDefault(0);
                }

                // Matching line totals restore the inclusive unit amount; with UnitCount 0 both
                // products are zero, so this branch is taken.
                if (timeBillingLine.UnitAmount.Value * timeBillingLine.UnitCount ==
                    timeBillingLine.UnitAmountInclusive.Value * timeBillingLine.UnitCount)
                {
                    timeBillingLine.UnitAmount.Value = timeBillingLine.UnitAmountInclusive.Value;
                }
            }
        }

        /// <summary>
        /// The quote is cast to ISAPISaleQuote, so a caller must pass an object of that type or an
        /// InvalidCastException follows.
        /// </summary>
        public ISaleQuoteTemplate CreateTemplateFromEvent(ISaleQuote actualEvent)
        {
            return this.SaleQuoteTemplateRepository.GetNewItem((ISAPISaleQuote)actualEvent);
        }

        /// <summary>
        /// Builds a template from the quote and runs it through the validation service, returning
        /// the results to the caller rather than throwing.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateTemplateFromEvent(ISaleQuote evt)
        {
            var template = this.CreateTemplateFromEvent(evt);

            var validationService = this.CompanyFile.Application.CreateService<IValidationService>(this.CompanyFile);
            return validationService.Validate(template);
        }

        /// <summary>
        /// Despite its name this returns a duplicate of the given template from the repository's
        /// GetDuplicateItem.
        /// </summary>
        public ISaleQuoteTemplate GetNewItem(ISaleQuoteTemplate template)
        {
            return this.SaleQuoteTemplateRepository.GetDuplicateItem((ISAPISaleQuoteTemplate)template);
        }

        /// <summary>
        /// Opens its own summary data session, which is disposed as soon as the repository has
        /// copied the quote's data into destTemplate.
        /// </summary>
        public void CopyEventToTemplate(ISaleQuote sourceEvent, ISaleQuoteTemplate destTemplate)
        {
            using (IUnitOfWork unitOfWork = this.CompanyFile.GetSummaryDataSession(false))
            {
                SaleQuoteTemplateRepository.Save2Template(unitOfWork, (ISAPISaleQuote)sourceEvent, (ISAPISaleQuoteTemplate) destTemplate);
            }
        }

        /// <summary>
        /// The quote must have a SourceTemplateId, or .Value throws InvalidOperationException; ds
        /// must also be an IUnitOfWork for the casts below.
        /// </summary>
        public void Save2Template(IDataSession ds, Services.API.OrderQuotes.ISAPISaleQuote saleQuote)
        {
            ISAPISaleQuoteTemplate saleQuoteTemplate = (ISAPISaleQuoteTemplate)GetItemById(ds, saleQuote.SourceTemplateId.Value);
            // Changes are written back only when the template's SaveChanges is true; null or false
            // leaves the template untouched.
            if (saleQuoteTemplate.SaveChanges.HasValue)
            {
                if (saleQuoteTemplate.SaveChanges.Value)
                {
                    // The quote's data is copied into the template first, then Update persists it
                    // in the same unit of work.
                    SaleQuoteTemplateRepository.Save2Template((IUnitOfWork)ds, saleQuote, saleQuoteTemplate);

                    SaleQuoteTemplateRepository.Update((IUnitOfWork)ds, saleQuoteTemplate);
                }
            }
        }

        /// <summary>
        /// Turns each financial line's amount into a tax-exclusive amount by removing the tax
        /// worked out from the template line's tax code; lines whose template line has no tax code
        /// are left as they are.
        /// </summary>
        protected void CalculateLineAmount(IList<Entity.Lines.ISaleQuoteLineBase> eventLines, IList<ISaleQuoteLineTemplateBase> eventTemplateLines, bool isTaxCollected)
        {
            // Tax is always worked out as included in the amount, since it is taken out of it below.
            bool isTaxCalcInclusive = true; // always inclusive
            // TaxService is constructed directly here while the tax code service comes from the
            // application, and both serve every line in the loop.
            ITaxService taxService = new TaxService(this.CompanyFile);
            ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            int currentLineIndex = 0;
            foreach (Entity.Lines.ISaleQuoteLineBase eventLine in eventLines)
            {
                //For each line
                if (eventLine is Entity.Lines.ISaleQuoteFinancialLine)
                {
                    // The template line at the same index must be a financial line template, or
                    // this cast throws.
                    var templateTaxCodeId = ((Entity.Lines.ISaleQuoteFinancialLineTemplate)eventTemplateLines[currentLineIndex]).TaxCodeId;
                    if (templateTaxCodeId.HasValue)
                    {
                        // The tax code is fetched per line, so N taxed lines make N lookups.
                        ITaxCode taxCode = taxCodeService.GetItemById(templateTaxCodeId.Value);
                        // The amount is passed as tax-inclusive and dated now; e.g. if the
                        // transaction's effective tax on 110 is 10, the line amount becomes 100.
                        ITaxTransaction taxTransaction = taxService.CreateTaxTransaction(taxCode, DateUtility.NowForServices(), ((Entity.Lines.ISaleQuoteFinancialLine)eventLine).Amount.Value, isTaxCalcInclusive, isTaxCollected, null);
                        ((Entity.Lines.ISaleQuoteFinancialLine)eventLine).Amount.Value = ((Entity.Lines.ISaleQuoteFinancialLine)eventLine).Amount.Value - taxTransaction.EffectiveTaxAmount.Value;
                    }
                }
                currentLineIndex++;
            }
        }

        #region Helper methods

        /// <summary>
        /// Each read asks the repository factory again; nothing is cached in this class.
        /// </summary>
        private BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository SaleQuoteTemplateRepository
        {
            get
            {
                var repositoryFactory = CompanyFile.RepositoryFactory;
                return (BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)repositoryFactory.GetRepository<ISAPISaleQuoteTemplate>();
            }
        }

        private BusinessLayer.API.Repositories.ISaleQuoteRepository SaleQuoteRepository
        {
            get
            {
                var repositoryFactory = CompanyFile.RepositoryFactory;
                return (BusinessLayer.API.Repositories.ISaleQuoteRepository)repositoryFactory.GetRepository<ISAPISaleQuote>();
            }
        }

        private BusinessLayer.API.Repositories.ITaxCodeRepository TaxCodeRepository
        {
            get
            {
                var repositoryFactory = CompanyFile.RepositoryFactory;
                return (BusinessLayer.API.Repositories.ITaxCodeRepository)repositoryFactory.GetRepository<ISAPITaxCode>();
            }
        }

        #endregion

        /// <summary>
        /// Uses the base Repository cast to the template repository, so it returns the repository's
        /// result for that card id, with no extra filtering here.
        /// </summary>
        public IEnumerable<ISAPISaleQuoteTemplate> GetSaleQuoteTemplatesByCard(IDataSession dataSession, int cardId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateCardIdCriterion(cardId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItems((IUnitOfWork)dataSession, (IExecutableQuery<ISAPISaleQuoteTemplate>)query);
        }

        private IEnumerable<ISAPISaleQuoteTemplate> GetTemplatesByShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateShippingMethodIdCriterion(shippingMethodId));
            return this.SaleQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the shipping method on every template that uses it and saves each one through
        /// UpdateItem.
        /// </summary>
        public void RemoveShippingMethodReferencedByEventTemplates(IDataSession dataSession, int shippingMethodId)
        {
            foreach (ISAPISaleQuoteTemplate saleQuoteTemplate in this.GetTemplatesByShippingMethodId(dataSession, shippingMethodId))
            {
                saleQuoteTemplate.ShippingMethodId = new int?();
                this.UpdateItem(dataSession, (ISaleQuoteTemplate)saleQuoteTemplate, false);
            }
        }

        /// <summary>
        /// The parameter named shippingMethodId is used as the referral source id in the criterion.
        /// </summary>
        private IEnumerable<ISAPISaleQuoteTemplate> GetEventTemplatesByReferralSourceId(IDataSession ds, int shippingMethodId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateReferralSourceIdCriterion(shippingMethodId));
            return this.SaleQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the referral source on each matching template and saves it, one update per
        /// template.
        /// </summary>
        public void RemoveReferralSourceReferencedByEventTemplates(IDataSession dataSession, int referralSourceId)
        {
            foreach (ISAPISaleQuoteTemplate saleQuoteTemplate in this.GetEventTemplatesByReferralSourceId(dataSession, referralSourceId))
            {
                saleQuoteTemplate.ReferralSourceId = new int?();
                this.UpdateItem(dataSession, (ISaleQuoteTemplate)saleQuoteTemplate, false);
            }

        }

        public IEnumerable<ISAPISaleQuoteTemplate> GetSaleQuoteTemplateBySalesPersonId(IDataSession ds, int salesPersonId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateSalesPersonIdCriterion(salesPersonId));
            return this.SaleQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Only financial line templates whose JobId equals jobId are cleared; other lines keep
        /// their job.
        /// </summary>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (ISAPISaleQuoteTemplate saleQuoteTemplate in this.SaleQuoteTemplateRepository.GetQuoteTemplatesByJobId((IUnitOfWork)ds, jobId))
            {
                foreach (Entity.Lines.ISaleQuoteFinancialLineTemplate line in saleQuoteTemplate.Lines.OfType<Entity.Lines.ISaleQuoteFinancialLineTemplate>())
                {
                    int? nullable = line.JobId;
                    int num = jobId;
                    // Same as line.JobId == jobId: a null JobId never matches.
                    if (nullable.GetValueOrDefault() == num && nullable.HasValue)
                    {
                        Entity.Lines.ISaleQuoteFinancialLineTemplate financialLineTemplate = line;
                        nullable = new int?();
                        financialLineTemplate.JobId = nullable;
                    }
                }
                // Each template returned for the job is saved, even if none of its lines changed,
                // and validation is skipped so the save does not fail on other template data.
                this.UpdateItemWithNoValidation(ds, saleQuoteTemplate);
            }
        }

        /// <summary>
        /// Uses a count query; any count above zero means the category is still referenced.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateCategoryIdCriterion(categoryId));
            return this.SaleQuoteTemplateRepository.GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateAccountIdCriterion(accountId));
            // Unlike the sibling checks, this asks HasAnyItems instead of counting.
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).HasAnyItems((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateJobIdCriterion(jobId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add((ISaleQuoteTemplateCriterion)new SaleQuoteTemplateCardIdCriterion(cardId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateTaxCodeIdCriterion(taxCodeId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateShippingMethodIdCriterion(shippingMethodId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        public bool HasReferenceSalePersonId(IDataSession ds, int salePersonId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateSalesPersonIdCriterion(salePersonId));
            return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetItemCount((IUnitOfWork)ds, (IExecutableQuery<ISAPISaleQuoteTemplate>)query) > 0;
        }

        private IEnumerable<ISAPISaleQuoteTemplate> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            SaleQuoteTemplateQuery query = new SaleQuoteTemplateQuery();
            query.Add(new SaleQuoteTemplateCategoryIdCriterion(categoryId));
            return this.SaleQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Clears the category on each template found and saves it without validation.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPISaleQuoteTemplate saleQuoteTemplate in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                saleQuoteTemplate.CategoryId = new int?();
                UpdateItemWithNoValidation(ds, saleQuoteTemplate);
            }
        }

        #region Overrides of BusinessObjectService<ISaleQuoteTemplate,ISAPISaleQuoteTemplate>

        /// <summary>
        /// Sale quotes that name this template as their source lose that reference before the base
        /// delete runs, so no quote is left pointing at a removed template.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, ISaleQuoteTemplate itemToDelete)
        {
            var saleQuoteService = CompanyFile.Application.CreateService<ISAPISaleQuoteService>(CompanyFile);
            saleQuoteService.RemoveSaleQuoteTemplateReferenceBySourceTemplateId(ds, itemToDelete.Id);

            base.OnBeforeItemDelete(ds, itemToDelete);
        }

        #endregion

        #region Implementation of ISaleQuoteTemplateService

        /// <summary>
        /// The results are copied into a list before the read-only session is disposed, so callers
        /// can enumerate them after the session has closed.
        /// </summary>
        public IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(int templateId)
        {
            using (var ds = this.CompanyFile.GetSummaryDataSession(true))
            {
                return ((BusinessLayer.API.Repositories.ISaleQuoteTemplateRepository)this.Repository).GetSaleQuoteLines(ds, templateId).ToList();
            }
        }

        #endregion
    }
}
