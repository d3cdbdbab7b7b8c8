namespace VALNEVIK.Huxley.Services.Accounting.EventTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.EventTemplates;
    using VALNEVIK.Huxley.API.Services.Entities;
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
    using VALNEVIK.Huxley.Services.API.Templates;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.ServiceModel;

#pragma warning disable 419, 1587
    /// <summary>
    /// Offer services for Cash Receipt Event Templates
    /// </summary>
#pragma warning restore 419, 1587
    [RegisterProfiledType(typeof(ICashReceiptEventTemplateService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(ICashReceiptEventTemplateService))]
    public class CashReceiptEventTemplateService : EventTemplateService<ICashReceiptEventTemplate, ISAPICashReceiptEventTemplate, ICashReceiptEvent>,
        ISAPICashReceiptEventTemplateService
    {
        /// <summary>
        /// This key is shared by template and event property bags, so both sides must use the same
        /// text.
        /// </summary>
        private const string GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY = "GroupWithUndepositedFunds";

        /// <summary>
        /// Service Constructor
        /// </summary>
        /// <param name="companyFile">Company File where template will live</param>
        public CashReceiptEventTemplateService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }
        /// <summary>
        /// The repository is fetched from the factory each time it is used. The cast expects the
        /// factory to return the cash-receipt template repository for this entity type.
        /// </summary>
        private ICashReceiptEventTemplateRepository CashReceiptEventTemplateRepository
        {
            get
            {
                return (ICashReceiptEventTemplateRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEventTemplate>();
            }
        }

        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get
            {
                return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>();
            }
        }

        /// <summary>
        /// Gets a new CashReceiptEventLineTemplate
        /// </summary>
        /// <returns>CashReceiptEventLineTemplate</returns>
        public ICashReceiptEventLineTemplate GetNewLine()
        {
            // An authorization check runs before a blank line template is handed out.
            Authorize();
            return this.CashReceiptEventTemplateRepository.GetNewLine();
        }

        /// <summary>
        /// Gets a new CashReceiptEventFinanceChargeLineTemplate
        /// </summary>
        /// <returns>CashReceiptEventFinanceChargeLineTemplate</returns>
        public ICashReceiptEventFinanceChargeLineTemplate GetNewFinanceChargeLine()
        {
            Authorize();
            return this.CashReceiptEventTemplateRepository.GetNewFinanceChargeLine();
        }

        /// <summary>
        /// Convert Cash Receipt Event Template into cash Receipt Event
        /// </summary>
        /// <param name="template">Cash Receipt Event Template</param>
        /// <returns>Cash Receipt Event</returns>
        public override ICashReceiptEvent CreateEventFromTemplate(ICashReceiptEventTemplate template)
        {
            // Create event from actual entity repository.
            ICashReceiptEvent newEvent = this.CashReceiptEventRepository.GetNewItem((ISAPICashReceiptEventTemplate)template);
            // The GroupWithUndepositedFunds setting is copied across separately, after the
            // repository has built the event.
            CopyTemplatePropertiesToEvent((ISAPICashReceiptEventTemplate)template, (ISAPICashReceiptEvent)newEvent);
            ISAPICashReceiptEventService eventSvc = CompanyFile.Application.CreateService<ISAPICashReceiptEventService>(CompanyFile);
            ITaxCodeService svc = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            // Tax codes are loaded once in a single batch, with duplicates removed. Lines with no
            // tax code add nothing, so a template without any tax codes makes an empty lookup and
            // no tax is set.
            IEnumerable<int> taxCodeIds = template.Lines.OfType<IFinanceTaxCodeLine>().Where(x => x.TaxCodeId.HasValue).Select(x => x.TaxCodeId.Value).Distinct();
            // The same dictionary is passed on to SetTaxLocally, so tax can be worked out without
            // fetching each code again. Building it needs the returned ids to be unique, or
            // ToDictionary throws.
            Dictionary<int, ITaxCode> taxCodes = svc.GetTaxCodesByIds(taxCodeIds.ToArray()).ToDictionary(x => x.Id, value => value);
            int i = 0;
            foreach (ICashReceiptEventLineBase line in newEvent.Lines)
            {
                // Template lines are read by the same position as the event lines, so this assumes
                // the new event has its lines in the same order as the template and at least as
                // many. Every template line must also be an IFinanceTaxCodeLine, or the cast
                // throws.
                int? taxCodeId = ((IFinanceTaxCodeLine)template.Lines[i]).TaxCodeId;
                // A tax code id that GetTaxCodesByIds did not return is skipped quietly, and that
                // line keeps its amount with no tax set.
                if (taxCodeId.HasValue && taxCodes.ContainsKey(taxCodeId.Value))
                {
                    ITaxCode taxCode = taxCodes[taxCodeId.Value];
                    // IndexOf finds the position by searching the list, so if the same line object
                    // sits twice in the list, both turns get the first position.
                    int taxLineIndex = newEvent.Lines.IndexOf(line);
                    if (null != taxCode)
                    {
                        // With tax-inclusive amounts, the line's entered amount is passed as the
                        // gross figure for tax to be taken out of. The line's Amount must then
                        // have a value, or reading .Value throws.
                        if (template.TaxInclusiveAmounts)
                        {
                            eventSvc.SetTaxLocally(newEvent, taxLineIndex, taxCode, line.Amount.Value, taxCodes);
                        }
                        else
                        {
                            eventSvc.SetTaxLocally(newEvent, taxLineIndex, taxCode, taxCodes);
                        }
                    }
                }

                i++;
            }

            return newEvent;
        }

        /// <summary>
        /// Convert Cash Receipt Event into Cash Receipt Event Template
        /// </summary>
        /// <param name="actualEvent">Cash Receipt Basic Event</param>
        /// <returns>Cash Receipt Basic Event Template</returns>
        public override ICashReceiptEventTemplate CreateTemplateFromEvent(ICashReceiptEvent actualEvent)
        {
            // Create template from repository.
            return this.CashReceiptEventTemplateRepository.GetNewItem((ISAPICashReceiptEvent)actualEvent);
        }

        /// <summary>
        /// Copy from cash receipt event to cash receipt event template
        /// </summary>
        /// <param name="sourceEvent">Source Cash Receipt Event</param>
        /// <param name="destTemplate">Destination Cash Receipt Event Template</param>
        public override void CopyEventToTemplate(ICashReceiptEvent sourceEvent, ICashReceiptEventTemplate destTemplate)
        {
            // This opens its own summary data session for the copy and disposes of it when done.
            // It does not use a session passed in by the caller.
            using (IUnitOfWork ds = this.CompanyFile.GetSummaryDataSession(false))
            {
                this.CashReceiptEventTemplateRepository.Save2Template(ds, (ISAPICashReceiptEvent)sourceEvent, (ISAPICashReceiptEventTemplate)destTemplate);
            }
        }

        /// <summary>
        /// Save changes to the template being initiated from the event
        /// </summary>
        /// <param name="ds">To be able to save changes to the template within the current business transaction</param>
        /// <param name="actualEvent">Actual Event</param>
        public void Save2Template(IDataSession ds, ISAPICashReceiptEvent actualEvent)
        {
            // SourceTemplateId must have a value, because this only runs for events made from a
            // template, and .Value throws if it is null.
            var tempTemplate = (ISAPICashReceiptEventTemplate)this.GetItemById(ds, actualEvent.SourceTemplateId.Value);
            // SaveChanges works as a three-state flag. Only an explicit true writes the event
            // back, so null and false both leave the template as it was.
            if (tempTemplate.SaveChanges.HasValue)
            {
                if (tempTemplate.SaveChanges.Value)
                {
                    // First the event's content is copied into the template, then the template is
                    // updated in the caller's data session, so both happen in the same business
                    // transaction.
                    this.CashReceiptEventTemplateRepository.Save2Template(ds, actualEvent, tempTemplate);
                    this.CashReceiptEventTemplateRepository.Update(ds, tempTemplate);
                }
            }
        }

        /// <summary>
        /// Gets a list of Cash receipt templates by the id of account referenced by its lines.
        /// </summary>
        /// <param name="dataSession">The transaction used for repository database operation.</param>
        /// <param name="accountId">The account id.</param>
        /// <returns>List of cash receipt template.</returns>
        public IEnumerable<ISAPICashReceiptEventTemplate> GetCashReceiptEventTemplatesByAccount(IDataSession dataSession, int accountId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptEventTemplateAccountIdCriterion(accountId));
            return ((ICashReceiptEventTemplateRepository)this.Repository).GetItems(dataSession, query);
        }

        /// <summary>
        /// Gets a list of cash receipt template which GroupWithUndepositedFunds is checked.
        /// </summary>
        /// <param name="dataSession">The transaction used for repository database operation.</param>
        /// <returns>List of cash receipt template.</returns>
        public IEnumerable<ISAPICashReceiptEventTemplate> GetGroupWithUndepositedFundsTemplates(IDataSession dataSession)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptEventTemplateGroupWithUndepositedFundsCriterion());
            return this.CashReceiptEventTemplateRepository.GetItems(dataSession, query);
        }

        /// <summary>
        /// Gets a list of Cash receipt templates by the id of payment method referenced by its lines.
        /// </summary>
        /// <param name="dataSession">The transaction used for repository database operation.</param>
        /// <param name="paymentMethodId">The id of payment method.</param>
        /// <returns>List of cash receipt template.</returns>
        public IEnumerable<ISAPICashReceiptEventTemplate> GetCashReceiptEventTemplatesByPaymentMethodId(IDataSession dataSession, int paymentMethodId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptEventTemplatePaymentMethodIdCriterion(paymentMethodId));
            return ((ICashReceiptEventTemplateRepository)this.Repository).GetItems(dataSession, query);
        }

        /// <summary>
        /// Remove the reference of job id(which will call from job service) from its lines.
        /// </summary>
        /// <param name="ds">Active datasession.</param>
        /// <param name="jobId">The job id.</param>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            // Only lines that point at the removed job are cleared. Lines with other jobs keep
            // them, and each matching template is saved once after all its lines are done.
            foreach (ISAPICashReceiptEventTemplate evt in this.CashReceiptEventTemplateRepository.GetCashReceiptTemplateByJobId(ds, jobId))
            {
                foreach (ICashReceiptEventLineTemplateBase detailLine in evt.Lines)
                {
                    if (detailLine.JobId == jobId)
                    {
                        detailLine.JobId = null;
                    }
                }

                // Saving skips validation, so a template that would fail validation for other
                // reasons can still have the reference removed.
                this.UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// Is category id is reference by any document?
        /// </summary>
        /// <param name="ds">The current DataSession</param>
        /// <param name="categoryId">Category Id</param>
        /// <returns>True is there are document reference the category, otherwise, false.</returns>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptTemplateCategoryIdCriterion(categoryId));
            // Counting all matches just to test for more than zero gives the same answer as
            // HasAnyItems, which HasReferenceAccountId uses.
            return this.Repository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// To check whether there are cash recipt event templates reference the account id.
        /// </summary>
        /// <param name="ds">Current data session.</param>
        /// <param name="accountId">The account id.</param>
        /// <returns>True, if there are any reference.</returns>
        public bool HasReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptEventTemplateAccountIdCriterion(accountId));
            return this.Repository.HasAnyItems(ds, query);
        }

        /// <summary>
        /// To check whether there are cash recipt event templates reference the job id.
        /// </summary>
        /// <param name="ds">Current data session.</param>
        /// <param name="jobId">The job id.</param>
        /// <returns>True, if there are any reference.</returns>
        public bool HasReferenceJobId(IDataSession ds, int jobId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptTemplateJobIdCriterion(jobId));
            return this.Repository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// To check whether there are cash recipt event templates reference the card id.
        /// </summary>
        /// <param name="ds">Current data session.</param>
        /// <param name="cardId">The card id.</param>
        /// <returns>True, if there are any reference.</returns>
        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptTemplateCardIdCriterion(cardId));
            return this.Repository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// To check whether there are cash recipt event templates reference the tax code id.
        /// </summary>
        /// <param name="ds">Current data session.</param>
        /// <param name="taxCodeId">The tax code id.</param>
        /// <returns>True, if there are any reference.</returns>
        public bool HasReferenceTaxCodeId(IDataSession ds, int taxCodeId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptTemplateTaxCodeIdCriterion(taxCodeId));
            return this.Repository.GetItemCount(ds, query) > 0;
        }

        private IEnumerable<ISAPICashReceiptEventTemplate> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new CashReceiptEventTemplateQuery();
            query.Add(new CashReceiptTemplateCategoryIdCriterion(categoryId));
            return ((ICashReceiptEventTemplateRepository)this.Repository).GetItems(ds, query);
        }

        /// <summary>
        /// Remove the reference of category id(which will call from tax code group service) from its lines.
        /// </summary>
        /// <param name="ds">Active datasession.</param>
        /// <param name="categoryId">The category id.</param>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPICashReceiptEventTemplate evt in this.GetEventsReferenceCategoryId(ds, categoryId))
            {
                // The category is held on the template header, not on its lines, so each matching
                // template needs only this one field cleared.
                evt.CategoryId = null;
                this.UpdateItemWithNoValidation(ds, evt);
            }
        }

        private static void CopyTemplatePropertiesToEvent(ISAPICashReceiptEventTemplate template, ISAPICashReceiptEvent evt)
        {
            // When the template has no such property, the event's own value, if there is one,
            // stays as it is.
            if (template.Properties.ContainsKey(GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY))
            {
                PropertyObject propertyObject = template.Properties[GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY];
                // If the key is already there, it is overwritten instead of added, because Add
                // would throw on a key that already exists.
                if (evt.Properties.ContainsKey(GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY))
                {
                    evt.Properties[GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY] = propertyObject;
                }
                else
                {
                    evt.Properties.Add(GROUP_WITH_UNDEPOSITED_FUNDS_PROPERTY_KEY, propertyObject);
                }
            }
        }

        /// <summary>
        /// To update a cash reciept event. Since business internal process will call this API, no need to validation.
        /// </summary>
        /// <param name="ds">Active data session.</param>
        /// <param name="template">The cash receipt template to update.</param>
        /// <returns>Cash receipt template result.</returns>
        public ICashReceiptEventTemplate UpdateItem(IDataSession ds, ICashReceiptEventTemplate template)
        {
            // The template is attached to the session first, and the attached copy is the one that
            // gets updated.
            ICashReceiptEventTemplate newTemplate = this.AttachItems(ds, template).First();
            IEnumerable<IValidationResult> messages;
            // The final true goes to the base UpdateItem overload. Any validation messages are
            // thrown away and not given back to the caller.
            return this.UpdateItem(ds, newTemplate, out messages, true);
        }
    }
}
