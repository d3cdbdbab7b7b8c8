/*
 * Manages purchase order templates for a company file. It hands out blank template lines, turns a
 * template into a new purchase order and an order into a template, writes order changes back into
 * the template they came from, and answers or clears references that templates hold to cards,
 * jobs, categories, accounts, tax codes and shipping methods. Repositories come from the company
 * file's repository factory on each access, so the service keeps no repository reference of its
 * own. CreateEventFromTemplate and CalculateLineAmount walk event lines and template lines side by
 * side by position, so the two lists must line up. The clean-up methods query the matching
 * templates, null out the reference and save each template through the base service's update
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.Query;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.Tax;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    [RegisterProfiledType(typeof(VALNEVIK.Huxley.API.Services.Entities.IPurchaseOrderTemplateService), (ProductCode)0, (ComplianceRegion)0)]
    [EndpointContract(typeof(VALNEVIK.Huxley.API.Services.Entities.IIntPurchaseOrderTemplateService))]
    public class PurchaseOrderTemplateService : BusinessObjectService<IPurchaseOrderTemplate, ISAPIPurchaseOrderTemplate>, ISAPIPurchaseOrderTemplateService, ISAPIBusinessObjectService<IPurchaseOrderTemplate>, IIntBusinessObjectService<IPurchaseOrderTemplate>, IBusinessObjectService<IPurchaseOrderTemplate>, IDeletingService, IBusinessObjectServiceBase, IService, IServiceBase, IValidator, IIntBusinessObjectServiceBase, ISAPIAggregateValidatingService, VALNEVIK.Huxley.Services.API.Validation.IAggregateValidator, VALNEVIK.Huxley.API.Services.Entities.IIntPurchaseOrderTemplateService, VALNEVIK.Huxley.API.Services.Entities.IPurchaseOrderTemplateService
    {
        /// <summary>
        /// Resolved from the company file's repository factory on every read and cast to the
        /// template repository interface; the cast throws InvalidCastException if the factory
        /// returns another repository type.
        /// </summary>
        private IPurchaseOrderTemplateRepository PurchaseOrderTemplateRepository
        {
            get
            {
                return (IPurchaseOrderTemplateRepository)base.CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrderTemplate>();
            }
        }

        /// <summary>
        /// Same pattern for purchase orders; in this class it is used only by
        /// CreateEventFromTemplate to build the new order.
        /// </summary>
        private IPurchaseOrderRepository PurchaseOrderRepository
        {
            get
            {
                return (IPurchaseOrderRepository)base.CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>();
            }
        }

        public PurchaseOrderTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Each GetNew…Line method runs Authorize first and then returns a blank template line of
        /// one kind straight from the repository; none of them attach the line to a template.
        /// </summary>
        public IPurchaseOrderLineTemplate GetNewLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewLine();
        }

        public IPurchaseOrderItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewItemLine();
        }

        public IPurchaseOrderFinancialLineTemplate GetNewFinancialLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewFinancialLine();
        }

        public IPurchaseOrderFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewFreightLine();
        }

        public IPurchaseOrderMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewMiscellaneousLine();
        }

        public IPurchaseOrderProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewProfessionalLine();
        }

        public IPurchaseOrderSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewSubTotalLine();
        }

        public IPurchaseOrderHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return PurchaseOrderTemplateRepository.GetNewHeaderLine();
        }

        /// <summary>
        /// Builds an unsaved purchase order from the template through the purchase order
        /// repository, then sets tax, freight accounts and unit prices on its financial lines.
        /// </summary>
        public IPurchaseOrder CreateEventFromTemplate(IPurchaseOrderTemplate template)
        {
            IPurchaseOrder newItem = PurchaseOrderRepository.GetNewItem((ISAPIPurchaseOrderTemplate)template);
            IPurchaseOrderService purchaseOrderService = base.CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
            ITaxCodeService taxCodeService = base.CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            // lineIndex counts every event line, not only financial ones, so
            // template.Lines[lineIndex] is the template line at the same position; this relies on
            // GetNewItem producing lines in the template's order and count.
            int lineIndex = 0;
            // All distinct tax code ids on the template's tax-code lines are loaded in one call
            // and keyed by id, instead of one lookup per line.
            IEnumerable<int> taxCodeIds = (from x in template.Lines.OfType<IFinanceTaxCodeLine>()
                                           where x.TaxCodeId.HasValue
                                           select x.TaxCodeId.Value).Distinct();
            Dictionary<int, ITaxCode> taxCodes = taxCodeService.GetTaxCodesByIds(taxCodeIds.ToArray()).ToDictionary((ITaxCode x) => x.Id, (ITaxCode value) => value);
            foreach (IPurchaseOrderLineBase line in newItem.Lines)
            {
                if (line is IPurchaseOrderFinancialLine)
                {
                    IPurchaseOrderFinancialLine financialLine = (IPurchaseOrderFinancialLine)line;
                    // index is the line's position in the new order, which SetTax takes to find
                    // the line.
                    int index = newItem.Lines.IndexOf(line);
                    // Assumes the template line at this position is an IFinanceTaxCodeLine
                    // whenever the event line is financial; if it is not, the cast throws
                    // InvalidCastException.
                    int? templateTaxCodeId = ((IFinanceTaxCodeLine)template.Lines[lineIndex]).TaxCodeId;
                    if (templateTaxCodeId.HasValue)
                    {
                        // The id came from this template, so it was in taxCodeIds; the dictionary
                        // indexer throws KeyNotFoundException if GetTaxCodesByIds did not return
                        // that code.
                        ITaxCode taxCode = taxCodes[templateTaxCodeId.Value];
                        if (taxCode != null)
                        {
                            if (template.TaxInclusiveAmounts)
                            {
                                purchaseOrderService.SetTax(newItem, index, taxCode, financialLine.Amount.Value);
                            }
                            else
                            {
                                purchaseOrderService.SetTax(newItem, index, taxCode);
                            }
                        }
                    }

                    // This check sits inside the financial branch, so only freight lines that are
                    // also financial lines get the account, which is taken from default account
                    // setting type 16.
                    if (line is VALNEVIK.Huxley.API.Entities.Lines.IPurchaseOrderFreightLine)
                    {
                        ((IPurchaseOrderFreightLine)line).AccountId = base.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount((DefaultAccountSettingType)16).AccountId;
                    }

                    // Runs after SetTax so the unit price is derived from the Amount as SetTax
                    // left it.
                    if (template.TaxInclusiveAmounts)
                    {
                        SetItemExclusiveUnitAmount(financialLine);
                    }
                }

                // Incremented for every line, financial or not, to stay aligned with
                // template.Lines.
                lineIndex++;
            }

            return newItem;
        }

        /// <summary>
        /// Recomputes the unit price for item lines only; other financial lines are left as they
        /// are. Example: Amount 90, UnitCount 2, PercentDiscount 10 gives 90 / 2 / 0.9 = 50.
        /// </summary>
        private void SetItemExclusiveUnitAmount(IPurchaseOrderFinancialLine financialLine)
        {
            IPurchaseOrderItemLine itemLine = financialLine as IPurchaseOrderItemLine;
            if (itemLine != null)
            {
                // A 100% discount or zero units would divide by zero, so those cases copy
                // UnitAmountInclusive instead.
                if (itemLine.PercentDiscount != 100M && itemLine.UnitCount != 0)
                {
                    itemLine.UnitAmount.Value = itemLine.Amount.Value / itemLine.UnitCount / (1M - itemLine.PercentDiscount / 100M);
                }
                else
                {
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }

                // Compares the extended amounts from both unit prices; when they match the
                // inclusive unit price is kept. This always holds when units are zero or the
                // discount is 100%, since both sides are then 0.
                if (itemLine.UnitAmount.Value * (decimal)itemLine.UnitCount * (1M - itemLine.PercentDiscount / 100M) == itemLine.UnitAmountInclusive.Value * (decimal)itemLine.UnitCount * (1M - itemLine.PercentDiscount / 100M))
                {
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }
            }
        }

        /// <summary>
        /// Builds a new template from an existing order; the cast requires the order to also
        /// implement ISAPIPurchaseOrder.
        /// </summary>
        public IPurchaseOrderTemplate CreateTemplateFromEvent(IPurchaseOrder actualEvent)
        {
            return PurchaseOrderTemplateRepository.GetNewItem((ISAPIPurchaseOrder)actualEvent);
        }

        /// <summary>
        /// Returns a copy of the given template built by the repository's GetDuplicateItem, not a
        /// blank one.
        /// </summary>
        public IPurchaseOrderTemplate GetNewItem(IPurchaseOrderTemplate template)
        {
            return PurchaseOrderTemplateRepository.GetDuplicateItem((ISAPIPurchaseOrderTemplate)template);
        }

        /// <summary>
        /// Copies order contents into the given template inside a summary data session opened for
        /// this call and disposed when the copy returns; unlike Save2Template, no Update is called.
        /// </summary>
        public void CopyEventToTemplate(IPurchaseOrder sourceEvent, IPurchaseOrderTemplate destTemplate)
        {
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(false))
            {
                PurchaseOrderTemplateRepository.Save2Template(ds, (ISAPIPurchaseOrder)sourceEvent, (ISAPIPurchaseOrderTemplate)destTemplate);
            }
        }

        /// <summary>
        /// Writes an order back into the template it was created from.
        /// purchaseOrder.SourceTemplateId must have a value, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPIPurchaseOrder purchaseOrder)
        {
            ISAPIPurchaseOrderTemplate template = (ISAPIPurchaseOrderTemplate)GetItemById(ds, purchaseOrder.SourceTemplateId.Value);
            // SaveChanges null and false both leave the template untouched; only true copies the
            // order and saves.
            if (!template.SaveChanges.HasValue)
            {
                return;
            }

            if (template.SaveChanges.Value)
            {
                // Copy first, then Update, so the stored template holds the order's changes, all
                // within the caller's session.
                PurchaseOrderTemplateRepository.Save2Template((IUnitOfWork)(object)ds, purchaseOrder, template);
                PurchaseOrderTemplateRepository.Update((IUnitOfWork)(object)ds, template);
            }
        }

        /// <summary>
        /// Strips tax from each financial event line whose matching template line has a tax code,
        /// treating the current Amount as tax-inclusive. Example: if the tax transaction reports 10
        /// of tax on an Amount of 110, Amount becomes 100. Nothing else in this class calls it.
        /// </summary>
        protected void CalculateLineAmount(IList<IPurchaseOrderLineBase> eventLines, IList<IPurchaseOrderLineTemplateBase> eventTemplateLines, bool isTaxCollected)
        {
            bool isTaxInclusive = true;
            ITaxService taxService = new TaxService(CompanyFile);
            ITaxCodeService taxCodeService = base.CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            int lineIndex = 0;
            foreach (IPurchaseOrderLineBase eventLine in eventLines)
            {
                // The template cast runs only once the event line is known to be financial,
                // because && short-circuits; the template line at that position must then be an
                // IPurchaseOrderFinancialLineTemplate.
                if (eventLine is IPurchaseOrderFinancialLine && ((IPurchaseOrderFinancialLineTemplate)eventTemplateLines[lineIndex]).TaxCodeId.HasValue)
                {
                    // Each tax code is loaded separately, one lookup per taxed line.
                    ITaxCode taxCode = taxCodeService.GetItemById(((IPurchaseOrderFinancialLineTemplate)eventTemplateLines[lineIndex]).TaxCodeId.Value);
                    // Tax is worked out as of the current time, not the order date, and is always
                    // taken out of the amount, which includes it.
                    ITaxTransaction taxTransaction = taxService.CreateTaxTransaction(taxCode, DateUtility.NowForServices(), ((IPurchaseOrderFinancialLine)eventLine).Amount.Value, isTaxInclusive, isTaxCollected, null);
                    ((IPurchaseOrderFinancialLine)eventLine).Amount.Value -= taxTransaction.EffectiveTaxAmount.Value;
                }

                lineIndex++;
            }
        }

        /// <summary>
        /// Lists templates for one card through the base Repository cast to the queryable
        /// interface, within the caller's data session.
        /// </summary>
        public IEnumerable<ISAPIPurchaseOrderTemplate> GetPurchaseOrderTemplatesByCard(IDataSession dataSession, int cardId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateCardIdCriterion(cardId));
            return ((IQueryableRepository<ISAPIPurchaseOrderTemplate>)(IPurchaseOrderTemplateRepository)Repository).GetItems((IUnitOfWork)(object)dataSession, purchaseOrderTemplateQuery);
        }

        private IEnumerable<ISAPIPurchaseOrderTemplate> GetTemplatesByShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateShippingMethodIdCriterion(shippingMethodId));
            return PurchaseOrderTemplateRepository.GetItems((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery);
        }

        /// <summary>
        /// Clears the shipping method on each template that uses it and saves through UpdateItem
        /// with false as the last argument, whereas the job and category clean-ups use
        /// UpdateItemWithNoValidation.
        /// </summary>
        public void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId)
        {
            foreach (ISAPIPurchaseOrderTemplate item in GetTemplatesByShippingMethodId(dataSession, shippingMethodId))
            {
                ((IPurchaseOrderTemplate)item).ShippingMethodId = null;
                UpdateItem(dataSession, (IPurchaseOrderTemplate)item, false);
            }
        }

        /// <summary>
        /// Clears the job on template financial lines that point at jobId; other lines keep their
        /// job, and each template returned by the query is saved once even if no line changed.
        /// </summary>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (ISAPIPurchaseOrderTemplate orderTemplate in PurchaseOrderTemplateRepository.GetOrderTemplatesByJobId((IUnitOfWork)(object)ds, jobId))
            {
                ISAPIPurchaseOrderTemplate source = orderTemplate;
                foreach (IPurchaseOrderFinancialLineTemplate item in ((IPurchaseOrderTemplate)source).Lines.OfType<IPurchaseOrderFinancialLineTemplate>())
                {
                    int? lineJobId = item.JobId;
                    // Same as lineJobId == jobId for a nullable int: a null job never matches.
                    if (lineJobId.GetValueOrDefault() == jobId && lineJobId.HasValue)
                    {
                        item.JobId = null;
                    }
                }

                UpdateItemWithNoValidation(ds, source);
            }
        }

        /// <summary>
        /// True when at least one template matches the criterion; the Has… methods differ only in
        /// the criterion, and HasReferenceAccountId uses HasAnyItems instead of counting.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateCategoryIdCriterion(categoryId));
            return PurchaseOrderTemplateRepository.GetItemCount((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery) > 0;
        }

        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateAccountIdCriterion(accountId));
            return ((IPurchaseOrderTemplateRepository)(object)Repository).HasAnyItems((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery);
        }

        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateJobIdCriterion(jobId));
            return ((IPurchaseOrderTemplateRepository)(object)Repository).GetItemCount((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateCardIdCriterion(cardId));
            return ((IPurchaseOrderTemplateRepository)(object)Repository).GetItemCount((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery) > 0;
        }

        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateTaxCodeIdCriterion(taxCodeId));
            return ((IPurchaseOrderTemplateRepository)(object)Repository).GetItemCount((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateShippingMethodIdCriterion(shippingMethodId));
            return ((IPurchaseOrderTemplateRepository)(object)Repository).GetItemCount((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery) > 0;
        }

        private IEnumerable<ISAPIPurchaseOrderTemplate> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            PurchaseOrderTemplateQuery purchaseOrderTemplateQuery = new PurchaseOrderTemplateQuery();
            purchaseOrderTemplateQuery.Add(new PurchaseOrderTemplateCategoryIdCriterion(categoryId));
            return PurchaseOrderTemplateRepository.GetItems((IUnitOfWork)(object)ds, purchaseOrderTemplateQuery);
        }

        /// <summary>
        /// Nulls the category on each template that uses it and saves it without validation in the
        /// caller's session.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPIPurchaseOrderTemplate item in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                ((IPurchaseOrderTemplate)item).CategoryId = null;
                UpdateItemWithNoValidation(ds, item);
            }
        }

        /// <summary>
        /// Before a template is deleted, asks the purchase order service, in the same data session,
        /// to remove references to this template by source template id, then runs the base delete
        /// steps.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IPurchaseOrderTemplate itemToDelete)
        {
            base.CompanyFile.Application.CreateService<ISAPIPurchaseOrderService>(CompanyFile).RemovePurchaseOrderTemplateReferenceBySourceTemplateId(ds, itemToDelete.Id);
            base.OnBeforeItemDelete(ds, itemToDelete);
        }
    }
}
