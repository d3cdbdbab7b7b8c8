/*
 * Manages saved purchase quote templates. It hands out blank template lines, turns a template into
 * a new purchase quote and a quote back into a template, and writes quote edits back to the
 * template the quote came from. It also clears or counts template references to shipping methods,
 * jobs, categories, cards, accounts and tax codes, so those records can be removed. Every
 * repository is fetched from the company file's repository factory on each use. When a template is
 * deleted, purchase quotes that name it as their source are unlinked first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Exceptions;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.BusinessLayer.Queries.QueryModifiers;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Tax;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    /// <summary>
    /// Exposes template operations through several service interfaces. Every operation runs against
    /// the company file passed to the constructor.
    /// </summary>
    [EndpointContract(typeof(IIntPurchaseQuoteTemplateService))]
    [RegisterProfiledType(typeof(IPurchaseQuoteTemplateService), ProductCode.FullSuite, ComplianceRegion.International)]
    public class PurchaseQuoteTemplateService : BusinessObjectService<IPurchaseQuoteTemplate, ISAPIPurchaseQuoteTemplate>, ISAPIPurchaseQuoteTemplateService, IIntPurchaseQuoteTemplateService, IPurchaseQuoteTemplateService
    {
        /// <summary>
        /// The company file is handed to the base service; every repository and helper service used
        /// below is reached through it.
        /// </summary>
        public PurchaseQuoteTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }

        #region Implementation of ..

        public IPurchaseQuoteLineTemplate GetNewLine()
        {
            // The GetNew*Line methods call Authorize before asking the repository for a blank line
            // of the matching kind, so a caller without permission never gets a line object.
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewLine();
        }

        public IPurchaseQuoteItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewItemLine();
        }

        public IPurchaseQuoteFinancialLineTemplate GetNewFinancialLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewFinancialLine();
        }

        public IPurchaseQuoteFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewFreightLine();
        }

        public IPurchaseQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewMiscellaneousLine();
        }

        public IPurchaseQuoteProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewProfessionalLine();
        }

        public IPurchaseQuoteSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewSubTotalLine();
        }

        public IPurchaseQuoteHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return PurchaseQuoteTemplateRepository.GetNewHeaderLine();
        }

        public IPurchaseQuote CreateEventFromTemplate(IPurchaseQuoteTemplate template)
        {
            // The repository copies the template into a new quote. The loop below assumes the
            // quote's lines sit in the same order and at the same positions as the template's
            // lines, because index is used to reach the matching template line.
            IPurchaseQuote purchaseQuote = PurchaseQuoteRepository.GetNewItem((ISAPIPurchaseQuoteTemplate)template);
            IPurchaseQuoteService purchaseQuoteService = CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile);
            ITaxCodeService taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            var index = 0;
            // Tax codes are loaded once, in a single call for all distinct ids on the template,
            // rather than once per line.
            var taxCodeIds = template.Lines.OfType<IFinanceTaxCodeLine>().Where(x => x.TaxCodeId.HasValue).Select(x => x.TaxCodeId.Value).Distinct();
            var taxCodesById = taxCodeService.GetTaxCodesByIds(taxCodeIds.ToArray()).ToDictionary(x => x.Id, value => value);
            // index advances for every quote line, not just financial ones, so it stays aligned
            // with template.Lines.
            foreach (var line in purchaseQuote.Lines)
            {
                if (line is IPurchaseQuoteFinancialLine)
                {
                    var cLine = (IPurchaseQuoteFinancialLine)line;
                    // The template line at the same position must implement IFinanceTaxCodeLine,
                    // or this cast throws.
                    var taxCodeId = ((IFinanceTaxCodeLine)template.Lines[index]).TaxCodeId;
                    if (taxCodeId.HasValue)
                    {
                        var taxCode = taxCodesById[taxCodeId.Value];
                        if (taxCode != null)
                        {
                            var lineIndex = purchaseQuote.Lines.IndexOf(cLine);
                            // With tax-inclusive amounts the line's current Amount is passed to
                            // SetTax along with the tax code; otherwise only the tax code is
                            // passed.
                            if (template.TaxInclusiveAmounts)
                            {
                                purchaseQuoteService.SetTax(purchaseQuote, lineIndex, taxCode, cLine.Amount.Value);
                            }
                            else
                            {
                                purchaseQuoteService.SetTax(purchaseQuote, lineIndex, taxCode);
                            }
                        }
                    }

                    // Freight lines are only reached inside the financial-line branch. They always
                    // get the company's default freight expense account, replacing whatever
                    // account came from the template.
                    if (line is IPurchaseQuoteFreightLine)
                    {
                        ((IPurchaseQuoteFreightLine)line).AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightExpense).AccountId;
                    }

                    // Runs after SetTax, so the unit amount is worked out from the Amount as it
                    // stands once tax has been applied.
                    if (template.TaxInclusiveAmounts)
                    {
                        SetItemExclusiveUnitAmount(cLine);
                    }
                }

                index++;
            }

            return purchaseQuote;
        }

        /// <summary>
        /// Derives an item line's UnitAmount from its Amount. Lines that are not item lines are
        /// left unchanged.
        /// </summary>
        private void SetItemExclusiveUnitAmount(IPurchaseQuoteFinancialLine financialLine)
        {
            var purchaseQuoteItemLine = financialLine as IPurchaseQuoteItemLine;
            if (purchaseQuoteItemLine != null)
            {
                // Dividing by UnitCount and by (1 - PercentDiscount / 100) is only done when
                // neither is zero. For example, Amount 90, UnitCount 2 and no discount gives a
                // UnitAmount of 45.
                if (purchaseQuoteItemLine.PercentDiscount != 100 && purchaseQuoteItemLine.UnitCount != 0)
                {
                    purchaseQuoteItemLine.UnitAmount.Value =
                        purchaseQuoteItemLine.Amount.Value / purchaseQuoteItemLine.UnitCount /
                        (1 - purchaseQuoteItemLine.PercentDiscount / 100);
                }
                else
                {
                    // With no units, or a 100 percent discount, there is nothing to divide, so the
                    // tax-inclusive unit amount is copied over.
                    purchaseQuoteItemLine.UnitAmount.Value = purchaseQuoteItemLine.UnitAmountInclusive.Value;
                }

                // If the derived unit amount and the inclusive unit amount give the same line
                // total, the inclusive value is used. With UnitCount 0, both totals are 0, so the
                // inclusive value stays.
                if (purchaseQuoteItemLine.UnitAmount.Value * purchaseQuoteItemLine.UnitCount *
                    (1 - purchaseQuoteItemLine.PercentDiscount / 100) ==
                    purchaseQuoteItemLine.UnitAmountInclusive.Value * purchaseQuoteItemLine.UnitCount *
                    (1 - purchaseQuoteItemLine.PercentDiscount / 100))
                {
                    purchaseQuoteItemLine.UnitAmount.Value = purchaseQuoteItemLine.UnitAmountInclusive.Value;
                }
            }
        }

        public IPurchaseQuoteTemplate CreateTemplateFromEvent(IPurchaseQuote actualEvent)
        {
            // Builds a fresh template from an existing quote; nothing is stored here.
            return PurchaseQuoteTemplateRepository.GetNewItem((ISAPIPurchaseQuote)actualEvent);
        }

        public IPurchaseQuoteTemplate GetNewItem(IPurchaseQuoteTemplate template)
        {
            // Returns a duplicate of the given template rather than a blank item.
            return PurchaseQuoteTemplateRepository.GetDuplicateItem((ISAPIPurchaseQuoteTemplate)template);
        }

        public void CopyEventToTemplate(IPurchaseQuote sourceEvent, IPurchaseQuoteTemplate destTemplate)
        {
            // The summary data session is disposed when the using block ends, right after the
            // copy.
            using (IUnitOfWork dataSession = CompanyFile.GetSummaryDataSession(false))
            {
                PurchaseQuoteTemplateRepository.Save2Template(dataSession, (ISAPIPurchaseQuote)sourceEvent, (ISAPIPurchaseQuoteTemplate)destTemplate);
            }
        }

        public void Save2Template(IDataSession ds, ISAPIPurchaseQuote purchaseQuote)
        {
            // Requires the quote to carry a SourceTemplateId; reading Value on an empty nullable
            // throws InvalidOperationException.
            var purchaseQuoteTemplate = (ISAPIPurchaseQuoteTemplate)GetItemById(ds, purchaseQuote.SourceTemplateId.Value);
            // A null SaveChanges counts as false, so the template is only overwritten when it has
            // been explicitly marked to keep changes.
            if (purchaseQuoteTemplate.SaveChanges.HasValue && purchaseQuoteTemplate.SaveChanges.Value)
            {
                // The quote is copied into the template first, and then the template is updated in
                // the same session, so the update stores the copied values.
                PurchaseQuoteTemplateRepository.Save2Template((IUnitOfWork)ds, purchaseQuote, purchaseQuoteTemplate);
                PurchaseQuoteTemplateRepository.Update((IUnitOfWork)ds, purchaseQuoteTemplate);
            }
        }

        /// <summary>
        /// Takes tax back out of each financial line whose template line has a tax code. eventLines
        /// and eventTemplateLines must line up by position, and every template line paired with a
        /// financial line must be a financial line template.
        /// </summary>
        protected void CalculateLineAmount(
            IList<IPurchaseQuoteLineBase> eventLines,
            IList<IPurchaseQuoteLineTemplateBase> eventTemplateLines,
            bool isTaxCollected)
        {
            // This stays true, so every tax transaction here takes the tax out of the line
            // amount, which includes it.
            bool isTaxInclusive = true;
            // A new TaxService is built for the company file on each call.
            var taxService = new TaxService(CompanyFile);
            var taxCodeService = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            var index = 0;
            foreach (var line in eventLines)
            {
                if (line is IPurchaseQuoteFinancialLine)
                {
                    var templateLine = (IPurchaseQuoteFinancialLineTemplate)eventTemplateLines[index];
                    var taxCodeId = templateLine.TaxCodeId;
                    if (taxCodeId.HasValue)
                    {
                        // The tax code is fetched line by line, with one lookup for each line that
                        // has a tax code.
                        var taxCode = taxCodeService.GetItemById(taxCodeId.Value);
                        // This invoice will create the tax transaction for the entire invoice total, not yet record actual tax collected
                        var taxTransaction = taxService.CreateTaxTransaction(taxCode, DateUtility.NowForServices(), ((IPurchaseQuoteFinancialLine)line).Amount.Value, isTaxInclusive, isTaxCollected, null);
                        // This tax will be calculated again when actually entering the event being created
                        // subtract the same amount from the event being created to avoid the double taxing
                        ((IPurchaseQuoteFinancialLine)line).Amount.Value -= taxTransaction.EffectiveTaxAmount.Value;
                    }
                }

                index++;
            }

        }

        #endregion

        #region Privates

        /// <summary>
        /// Casts the generic repository for the template entity to the template-specific repository
        /// interface, which has the line, copy and job-lookup methods used above.
        /// </summary>
        private BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository PurchaseQuoteTemplateRepository
        {
            get { return (BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuoteTemplate>(); }
        }

        /// <summary>
        /// Same pattern for the purchase quote repository, used to build a quote from a template.
        /// </summary>
        private BusinessLayer.API.Repositories.IPurchaseQuoteRepository PurchaseQuoteRepository
        {
            get { return (BusinessLayer.API.Repositories.IPurchaseQuoteRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuote>(); }
        }

        public IEnumerable<ISAPIPurchaseQuoteTemplate> GetPurchaseQuoteTemplatesByCard(IDataSession dataSession, int cardId)
        {
            var query = new PurchaseQuoteTemplateQuery();
            query.Add(new PurchaseQuoteTemplateCardIdCriterion(cardId));

            // Reads through the base Repository property cast to the template repository, filtered
            // by card id.
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).GetItems((IUnitOfWork)dataSession, query);
        }

        private IEnumerable<ISAPIPurchaseQuoteTemplate> GetTemplatesByShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new PurchaseQuoteTemplateQuery();
            query.Add(new PurchaseQuoteTemplateShippingMethodIdCriterion(shippingMethodId));

            return PurchaseQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        public void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId)
        {
            // Each matching template has its shipping method cleared and is saved with validation
            // turned off, so a template that would fail other checks can still drop the reference.
            foreach (ISAPIPurchaseQuoteTemplate template in GetTemplatesByShippingMethodId(dataSession, shippingMethodId))
            {
                template.ShippingMethodId = null;
                UpdateItem(dataSession, template, validateItem: false);
            }
        }

        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (ISAPIPurchaseQuoteTemplate template in PurchaseQuoteTemplateRepository.GetQuoteTemplatesByJobId((IUnitOfWork)ds, jobId))
            {
                // The job reference lives on financial lines, so only those lines are checked, and
                // only lines that name this job are cleared.
                foreach (IPurchaseQuoteFinancialLineTemplate line in template.Lines.OfType<IPurchaseQuoteFinancialLineTemplate>())
                {
                    if (line.JobId == jobId)
                    {
                        line.JobId = null;
                    }
                }
                // Every template the repository returns for the job is saved, even if none of its
                // lines matched.
                UpdateItemWithNoValidation(ds, template);
            }
        }

        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseQuoteTemplateQuery();
            query.Add(new PurchaseQuoteTemplateCategoryIdCriterion(categoryId));

            // Counts matching templates and reports true when at least one exists.
            return PurchaseQuoteTemplateRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var criterion = new PurchaseQuoteTemplateQuery();
            criterion.Add(new PurchaseQuoteTemplateAccountIdCriterion(accountId));
            // Unlike the other reference checks, this one asks HasAnyItems instead of counting
            // matches.
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).HasAnyItems((IUnitOfWork)ds, criterion);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var criterion = new PurchaseQuoteTemplateQuery();
            criterion.Add(new PurchaseQuoteTemplateJobIdCriterion(jobId));
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, criterion) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var criterion = new PurchaseQuoteTemplateQuery();
            criterion.Add(new PurchaseQuoteTemplateCardIdCriterion(cardId));
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, criterion) > 0;
        }


        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var criterion = new PurchaseQuoteTemplateQuery();
            criterion.Add(new PurchaseQuoteTemplateTaxCodeIdCriterion(taxCodeId));
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, criterion) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var criterion = new PurchaseQuoteTemplateQuery();
            criterion.Add(new PurchaseQuoteTemplateShippingMethodIdCriterion(shippingMethodId));
            return ((BusinessLayer.API.Repositories.IPurchaseQuoteTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, criterion) > 0;
        }

        private IEnumerable<ISAPIPurchaseQuoteTemplate> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            var query = new PurchaseQuoteTemplateQuery();
            query.Add(new PurchaseQuoteTemplateCategoryIdCriterion(categoryId));

            return PurchaseQuoteTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            // Each template in the category has its category cleared and is saved without
            // validation.
            foreach (ISAPIPurchaseQuoteTemplate template in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                template.CategoryId = null;
                UpdateItemWithNoValidation(ds, template);
            }
        }

        protected override void OnBeforeItemDelete(IDataSession ds, IPurchaseQuoteTemplate itemToDelete)
        {
            // Purchase quotes whose source template is this one are unlinked before the base
            // delete runs, so no quote is left pointing at a deleted template.
            CompanyFile.Application.CreateService<ISAPIPurchaseQuoteService>(CompanyFile).RemovePurchaseQuoteTemplateReferenceBySourceTemplateId(ds, itemToDelete.Id);
            base.OnBeforeItemDelete(ds, itemToDelete);
        }

        #endregion
    }
}
