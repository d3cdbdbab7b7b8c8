/*
 * Serves sale event templates: it hands out blank template lines, turns templates into sale events
 * and events into templates, and finds, checks or clears the references that templates hold to
 * cards, jobs, accounts, tax codes, categories, shipping methods, referral sources and
 * salespeople. Each repository property asks the company file's repository factory on every read.
 * Building an event from a template walks the event's lines in step with the template's lines,
 * recalculates tax through the sale event service and, for tax-inclusive templates, works back to
 * tax-exclusive unit prices. Most lookups build a SaleEventTemplateQuery with one criterion and
 * pass the caller's data session to the repository as a unit of work.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Events.EventTemplates;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEventTemplate;
using VALNEVIK.Huxley.ServiceModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    /// <summary>
    /// Registered under ISaleEventTemplateService with no product or region restriction and exposed
    /// through the IIntSaleEventTemplateService endpoint contract. The class is not partial, so
    /// Authorize, GetItemById, UpdateItem, UpdateItemWithNoValidation, Repository and CompanyFile,
    /// which are used but not declared here, come from the generic base.
    /// </summary>
    [RegisterProfiledType(typeof (ISaleEventTemplateService), ProductCode.None, ComplianceRegion.None)]
    [EndpointContract(typeof (IIntSaleEventTemplateService))]
    public class SaleEventTemplateService :
        EventTemplateService
            <ISaleEventTemplate, ISAPISaleEventTemplate, ISaleEvent>,
        ISAPISaleEventTemplateService, IIntSaleEventTemplateService, ISaleEventTemplateService
    {
        public SaleEventTemplateService(ICompanyFile cf)
            : base(cf)
        {
        }
        #region Source Document Helpers

        /// <summary>
        /// The as cast gives null rather than throwing when the factory's repository for
        /// ISAPISaleEventTemplate does not implement ISaleEventTemplateRepository. The two
        /// properties below follow the same pattern for sale events and tax codes.
        /// </summary>
        private ISaleEventTemplateRepository SaleEventTemplateRepository
        {
            get { return CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEventTemplate>() as ISaleEventTemplateRepository; }
        }
        private ISaleEventRepository SaleEventRepository
        {
            get { return CompanyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>() as ISaleEventRepository; }
        }
		private ITaxCodeRepository TaxCodeRepository
        {
            get { return CompanyFile.RepositoryFactory.GetRepository<ISAPITaxCode>() as ITaxCodeRepository; }
        }
        #endregion
        /// <summary>
        /// Authorize runs before the repository is touched, so a caller who fails it gets no line.
        /// Each of the GetNew line factories below follows this same two-step pattern for its own
        /// line kind.
        /// </summary>
        public ISaleEventLineTemplate GetNewLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewLine();
        }

        public ISaleEventItemLineTemplate GetNewItemLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewItemLine();
        }

        public ISaleEventTimeBillingLineTemplate GetNewTimeBillingLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewTimeBillingLine();
        }

        public ISaleEventFreightLineTemplate GetNewFreightLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewFreightLine();
        }

        public ISaleEventHeaderLineTemplate GetNewHeaderLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewHeaderLine();
        }

        public ISaleEventSubTotalLineTemplate GetNewSubTotalLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewSubTotalLine();
        }
        
        public ISaleEventMiscellaneousLineTemplate GetNewMiscellaneousLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewMiscellaneousLine();
        }

        public ISaleEventProfessionalLineTemplate GetNewProfessionalLine()
        {
            Authorize();
            return SaleEventTemplateRepository.GetNewProfessionalLine();
        }
        /// <summary>
        /// Creates the event from template.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns></returns>
        public override ISaleEvent CreateEventFromTemplate(ISaleEventTemplate template)
        {
            // The unit of work is only used here to load tax codes. It is disposed when the method
            // returns, so the event is handed back after its session has closed.
            using (var dataSession = CompanyFile.GetNewUnitOfWork())
            {
				// The loop below reads template.Lines by position, so it relies on this event
				// having its lines in the same order and number as the template.
				ISaleEvent actualEvent = SaleEventRepository.GetNewItem((ISAPISaleEventTemplate)template);
                // A new event from a template starts with the trade debtors default account as
                // its header account.
                actualEvent.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.EarnedRevenue).AccountId;
				// Created once and reused for every line that needs tax set.
				var saleEventService = CompanyFile.Application.CreateService<ISAPISaleEventService>(CompanyFile);
				var relatedTaxCodes = new Dictionary<int, ITaxCode>();
				// OfType skips template lines that carry no tax code, such as headers. The query
				// is lazy, so Any and every Contains call in the Where below enumerate the
				// template lines again.
				var taxCodeIds = template.Lines.OfType<IFinanceTaxCodeLine>().Select(i => i.TaxCodeId).Distinct();
				if (taxCodeIds.Any())
				{
					// Loads all tax codes and filters them in memory. When no template line has a
					// tax code, the dictionary stays empty. ToDictionary would throw if two codes
					// shared an Id.
					relatedTaxCodes = TaxCodeRepository.GetAllItemsE(dataSession)
						.Where(i => taxCodeIds.Contains(i.Id))
						.Cast<ITaxCode>()
						.ToDictionary(key => key.Id, value => value);
				}
				// Counts every event line, financial or not, so it keeps matching the index of the
				// template line. For example, with lines [header, item], the item is read from
				// template.Lines[1].
				int lineNumber = 0;
				foreach (ISaleEventLineBase line in actualEvent.Lines)
                {
                    var financialLine = line as ISaleEventFinancialLine;
                    if (financialLine != null)
                    {
                        // This cast throws InvalidCastException if the template line at the same
                        // position does not implement IFinanceTaxCodeLine.
                        int? taxCodeId = ((IFinanceTaxCodeLine)template.Lines[lineNumber]).TaxCodeId;
                        if (taxCodeId.HasValue)
                        {
							// An id that was not found among the loaded tax codes skips the tax
							// calculation, but the inclusive-price adjustment below still runs.
							if (relatedTaxCodes.ContainsKey(taxCodeId.Value))
							{
								ITaxCode taxCode = relatedTaxCodes[taxCodeId.Value];

								int lineIndex = actualEvent.Lines.IndexOf(line);

								// Tax-inclusive templates pass the line's Amount to the overload
								// that takes an amount. Exclusive templates use the overload
								// without one. Either way the returned event replaces actualEvent.
								actualEvent = template.TaxInclusiveAmounts ? 
									saleEventService.SetTaxLocally(actualEvent, lineIndex, taxCode, financialLine.Amount.Value, relatedTaxCodes) : 
									saleEventService.SetTaxLocally(actualEvent, lineIndex, taxCode, relatedTaxCodes);
							}

                            // Runs only for lines that have a tax code, and after SetTaxLocally,
                            // so the helpers read the line's amounts as they stand after tax is
                            // set. Lines without a tax code keep their unit amounts unchanged.
                            if (template.TaxInclusiveAmounts)
                            {
                                SetItemExclusiveUnitAmount(financialLine);
                                SetTimeBillingExclusiveUnitAmount(financialLine);
                            }
                        }
                        //Freight Line will always use Default Freight Revenue Account
                        if (financialLine is ISaleEventFreightLine)
                        {
                            // Applies to every freight line, whether or not it has a tax code, and
                            // overrides any account taken from the template.
                            financialLine.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.FreightRevenue).AccountId;
                        }
                    }
                    lineNumber++;
                }
                return actualEvent;
            }
        }
        /// <summary>
        /// Sets the item exclusive amount.
        /// </summary>
        /// <param name="financialLine">The financial line.</param>
        private void SetItemExclusiveUnitAmount(ISaleEventFinancialLine financialLine)
        {
            // Non-item lines fall through, so calling this on any financial line is harmless.
            var itemLine = financialLine as ISaleEventItemLine;
            if (itemLine != null)
            {
                // Excludes the two cases that would make the divisor below zero: no units, or a
                // discount that removes the whole price.
                if (itemLine.PercentDiscount != 100 && itemLine.UnitCount != 0)
                {
                    // Undoes the count and the discount to get a unit price from the line total.
                    // For example, Amount 90 with UnitCount 2 and no discount gives 45.
                    itemLine.UnitAmount.Value = itemLine.Amount.Value/itemLine.UnitCount/(1 - itemLine.PercentDiscount/100);
                }
                else //zero line or 100% discount
                {
                    // With nothing to divide by, the inclusive unit price is used as it is.
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }
                // When the derived price and the inclusive price give the same extended total, the
                // inclusive price is kept. With zero units or a 100% discount, both sides are
                // zero, so this always applies in those cases.
                if (itemLine.UnitAmount.Value*itemLine.UnitCount*(1 - itemLine.PercentDiscount/100) ==
                    itemLine.UnitAmountInclusive.Value*itemLine.UnitCount*(1 - itemLine.PercentDiscount/100))
                {
                    itemLine.UnitAmount.Value = itemLine.UnitAmountInclusive.Value;
                }
            }
        }

        /// <summary>
        /// The time billing counterpart of SetItemExclusiveUnitAmount. It applies no discount and
        /// ignores lines that are not time billing lines.
        /// </summary>
        private void SetTimeBillingExclusiveUnitAmount(ISaleEventFinancialLine financialLine)
        {
            var timeBillingLine = financialLine as ISaleEventTimeBillingLine;
            if (timeBillingLine != null)
            {
                if (timeBillingLine.UnitCount != 0)
                {
                    // For example, Amount 150 over UnitCount 3 gives a unit amount of 50.
                    timeBillingLine.UnitAmount.Value = timeBillingLine.Amount.Value/timeBillingLine.UnitCount;
                }
                else //zero line
                {
                    // GetValueOrDefault gives zero when no inclusive unit price is set.
                    timeBillingLine.UnitAmount.Value = timeBillingLine.UnitAmountInclusive.GetValueOrDefault();
                }
                // As for item lines, equal extended totals keep the inclusive price. With zero
                // units both sides are zero.
                if (timeBillingLine.UnitAmount.Value*timeBillingLine.UnitCount ==
                    timeBillingLine.UnitAmountInclusive.Value*timeBillingLine.UnitCount)
                {
                    timeBillingLine.UnitAmount.Value = timeBillingLine.UnitAmountInclusive.Value;
                }
            }
        }
        public override ISaleEventTemplate CreateTemplateFromEvent(ISaleEvent actualEvent)
        {
            // The cast throws InvalidCastException unless the event also implements
            // ISAPISaleEvent.
            return SaleEventTemplateRepository.GetNewItem((ISAPISaleEvent)actualEvent);
        }
        
        /// <summary>
        /// Builds a template from the event and returns the validation service's results for it, so
        /// callers can check whether the event would make a valid template.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateTemplateFromEvent(ISaleEvent evt)
        {
            var template = CreateTemplateFromEvent(evt);
            
            return CompanyFile.Application.CreateService<IValidationService>(CompanyFile).Validate(template);
        }

        /// <summary>
        /// Copies the event to template.
        /// </summary>
        /// <param name="sourceEvent"></param>
        /// <param name="destTemplate"></param>
        public override void CopyEventToTemplate(ISaleEvent sourceEvent, ISaleEventTemplate destTemplate)
        {
            // A summary data session is opened just for the copy and disposed afterwards.
            using (IUnitOfWork dataSession = CompanyFile.GetSummaryDataSession())
            {
                SaleEventTemplateRepository.Save2Template(dataSession, (ISAPISaleEvent)sourceEvent, (ISAPISaleEventTemplate)destTemplate);
            }
        }

        /// <summary>
        /// Loads the template named by the event's SourceTemplateId; reading Value throws if that
        /// id is null. The template is written back only when SaveChanges is true, and a null or
        /// false setting leaves it untouched. The copy and the update share the caller's session.
        /// </summary>
        public void Save2Template(IDataSession ds, ISAPISaleEvent actualEvent)
        {
            ISAPISaleEventTemplate template = (ISAPISaleEventTemplate)GetItemById(ds, actualEvent.SourceTemplateId.Value);
            if (template.SaveChanges.HasValue)
            {
                if (template.SaveChanges.Value)
                {
                    SaleEventTemplateRepository.Save2Template((IUnitOfWork)ds, actualEvent, template);
                    SaleEventTemplateRepository.Update((IUnitOfWork)ds, template);
                }
            }
        }
        /// <summary>
        /// Reaches the repository through the inherited Repository property cast to
        /// ISaleEventTemplateRepository, rather than through the SaleEventTemplateRepository
        /// property.
        /// </summary>
        public IEnumerable<ISAPISaleEventTemplate> GetSaleEventTemplatesByCard(IDataSession dataSession, int cardId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateCardIdCriterion(cardId)
            };

            return ((ISaleEventTemplateRepository)Repository).GetItems((IUnitOfWork)dataSession, query);
        }
        IEnumerable<ISAPISaleEventTemplate> GetEventTemplatesByShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateShippingMethodIdCriterion(shippingMethodId)
            };

            return SaleEventTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }
        /// <summary>
        /// Each template that uses the shipping method has its ShippingMethodId cleared and is
        /// saved through UpdateItem in the caller's session.
        /// </summary>
        public void RemoveShippingMethodReferencedByEventTemplate(IDataSession dataSession, int shippingMethodId)
        {
            foreach (var e in GetEventTemplatesByShippingMethodId(dataSession, shippingMethodId))
            {
                e.ShippingMethodId = null;
                UpdateItem(dataSession, e, false);
            }
        }
        /// <summary>
        /// The value passed in as shippingMethodId is used as the referral source id in the
        /// criterion.
        /// </summary>
        IEnumerable<ISAPISaleEventTemplate> GetEventTemplatesByReferralSourceId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateReferralSourceIdCriterion(shippingMethodId)
            };

            return SaleEventTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }
        /// <summary>
        /// Clears ReferralSourceId on each matching template and saves it through UpdateItem, in
        /// the same way as the shipping method removal above.
        /// </summary>
        public void RemoveReferralSourceReferencedByEventTemplate(IDataSession dataSession, int referralSourceId)
        {
            foreach (var e in GetEventTemplatesByReferralSourceId(dataSession, referralSourceId))
            {
                e.ReferralSourceId = null;
                UpdateItem(dataSession, e, false);
            }
        }
        public IEnumerable<ISAPISaleEventTemplate> GetSaleEventTemplateBySalesPersonId(IDataSession ds, int salesPersonId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateSalesPersonIdCriterion(salesPersonId)
            };

            return SaleEventTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Only financial lines whose JobId equals jobId are cleared, and other lines keep their
        /// jobs. Every template returned by the job lookup is saved without validation, even if
        /// none of its lines changed.
        /// </summary>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var saleEvents = SaleEventTemplateRepository.GetEventTemplatesByJobId((IUnitOfWork)ds, jobId);
            foreach (ISAPISaleEventTemplate saleEvent in saleEvents)
            {
                foreach (ISaleEventFinancialLineTemplate line in saleEvent.Lines.OfType<ISaleEventFinancialLineTemplate>())
                {
                    if (line.JobId == jobId)
                    {
                        line.JobId = null;
                    }
                }
                UpdateItemWithNoValidation(ds, saleEvent);
            }
        }
        /// <summary>
        /// True when at least one template matches the category criterion, judged by the
        /// repository's item count.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateCategoryIdCriterion(categoryId),
            };
            return SaleEventTemplateRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }
        /// <summary>
        /// Unlike its neighbours, this check uses HasAnyItems rather than comparing a count with
        /// zero.
        /// </summary>
        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateAccountIdCriterion(accountId),
            };
            return ((ISaleEventTemplateRepository)Repository).HasAnyItems((IUnitOfWork)ds, query);
        }
        /// <summary>
        /// The reference checks from here down each build a one-criterion query and report whether
        /// the repository's count for it is above zero.
        /// </summary>
        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateJobIdCriterion(jobId),
            };
            return ((ISaleEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateCardIdCriterion(cardId),
            };
            return ((ISaleEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateTaxCodeIdCriterion(taxCodeId),
            };
            return ((ISaleEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateShippingMethodIdCriterion(shippingMethodId),
            };
            return ((ISaleEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasReferenceSalePersonId(IDataSession ds, int salePersonId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateSalesPersonIdCriterion(salePersonId),
            };
            return ((ISaleEventTemplateRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        IEnumerable<ISAPISaleEventTemplate> GetEventsReferenceByCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleEventTemplateQuery
            {
                new SaleEventTemplateCategoryIdCriterion(categoryId),
            };

            return SaleEventTemplateRepository.GetItems((IUnitOfWork)ds, query);
        }
        /// <summary>
        /// Each template in the category has its CategoryId cleared and is saved without
        /// validation.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (var e in GetEventsReferenceByCategoryId(ds, categoryId))
            {
                e.CategoryId = null;
                UpdateItemWithNoValidation(ds, e);
            }
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(int templateId)
        {
            using (var dataSession = CompanyFile.GetSummaryDataSession(true))
            {
                // ToList reads the lines while the summary session is still open, before the using
                // block disposes it.
                return ((ISaleEventTemplateRepository)Repository).GetSaleEventLines(dataSession, templateId).ToList();
            }
        }
    }
}
