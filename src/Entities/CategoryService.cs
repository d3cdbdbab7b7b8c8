/*
 * Manages category records for one company file: it looks categories up by identifier, counts
 * them, checks whether a category can be deleted, clears references to it before deletion, and
 * enables category tracking when one is inserted. Delete validation asks a long list of event,
 * order, quote, template, payroll and bank feed rule services whether they reference the
 * category's id. It turns the answers into errors or warnings according to the company's category
 * preferences. The pre-delete hook asks most of those services to drop their references, then
 * deletes the category's register, cache and balance entries. Preference reads and writes share
 * one company preferences service that is created on first use.
 */
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using ICategory = VALNEVIK.Huxley.API.Entities.ICategory;
using ISaleEventService = VALNEVIK.Huxley.API.Services.Accounting.ISaleEventService;
using ISaleOrderService = VALNEVIK.Huxley.API.Services.Accounting.ISaleOrderService;
using ISaleQuoteService = VALNEVIK.Huxley.API.Services.Accounting.ISaleQuoteService;
using ISaleEventTemplateService = VALNEVIK.Huxley.API.Services.EventTemplates.ISaleEventTemplateService;
using ISaleQuoteTemplateService = VALNEVIK.Huxley.API.Services.Entities.ISaleQuoteTemplateService;
using ISaleOrderTemplateService = VALNEVIK.Huxley.API.Services.Entities.ISaleOrderTemplateService;
using IBuildItemEventService = VALNEVIK.Huxley.API.Services.Entities.IBuildItemEventService;
using IPurchaseEventService = VALNEVIK.Huxley.API.Services.Accounting.IPurchaseEventService;
using IReceiveItemEventService = VALNEVIK.Huxley.API.Services.Accounting.IReceiveItemEventService;
using IInventoryAdjustmentEventService = VALNEVIK.Huxley.API.Services.Accounting.IInventoryAdjustmentEventService;
using ICashPaymentService = VALNEVIK.Huxley.API.Services.Accounting.ICashPaymentService;
using ICashReceiptService = VALNEVIK.Huxley.API.Services.Accounting.ICashReceiptService;
using IGeneralAccountingService = VALNEVIK.Huxley.API.Services.Accounting.IGeneralAccountingService;
using IReceivePaymentEventService = VALNEVIK.Huxley.API.Services.Accounting.IReceivePaymentEventService;
using IPayRefundEventService = VALNEVIK.Huxley.API.Services.Accounting.IPayRefundEventService;
using IPayBillEventService = VALNEVIK.Huxley.API.Services.Accounting.IPayBillEventService;
using ITransferMoneyEventService = VALNEVIK.Huxley.API.Services.Accounting.ITransferMoneyEventService;
using ISAPISaleOrderService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPISaleOrderService;
using ISAPISaleQuoteService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPISaleQuoteService;
using ISAPISaleEventTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPISaleEventTemplateService;
using ISAPISaleQuoteTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPISaleQuoteTemplateService;
using ISAPISaleOrderTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPISaleOrderTemplateService;
using ISAPIPurchaseOrderService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPurchaseOrderService;
using ISAPIPurchaseOrderTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPurchaseOrderTemplateService;
using ISAPIPurchaseQuoteService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPurchaseQuoteService;
using ISAPIEmployeePaymentEventService = VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPIEmployeePaymentEventService;
using ISAPIEmployeePaymentTemplateService = VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPIEmployeePaymentTemplateService;
using ISAPIPurchaseQuoteTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPurchaseQuoteTemplateService;
using ISAPIPurchaseEventTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPurchaseEventTemplateService;
using ISAPIEmployeePayrollDetailsService = VALNEVIK.Huxley.Services.API.PayrollAU.Services.ISAPIEmployeePayrollDetailsService;
using ISAPICategoryRegisterService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPICategoryRegisterService;
using ISAPICategoryCacheService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPICategoryCacheService;
using ISAPICategoryBalanceService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPICategoryBalanceService;
using ISAPITransferMoneyTemplateService = VALNEVIK.Huxley.Services.API.EntityServices.ISAPITransferMoneyTemplateService;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Registers this class as the ICategoryService implementation for the Plus product code
    /// outside the US compliance region, exposed through the IIntCategoryService endpoint contract.
    /// Each instance is bound to the company file passed to its constructor, and every service it
    /// creates is created for that same file.
    /// </summary>
    [EndpointContract(typeof(IIntCategoryService))]
    [RegisterProfiledTypeAttribute(typeof(ICategoryService), ProductCode.Plus, ComplianceRegion.NonUS)]
    public class CategoryService : BusinessObjectService<ICategory, Huxley.Services.API.Entities.ISAPICategory>, ISAPICategoryService, IIntBusinessObjectService<ICategory>, IIntCategoryService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Backing field for the lazily created preferences service; it stays null until
        /// CompanyPreferencesService is first read, then holds the same instance for the lifetime
        /// of this object.
        /// </summary>
        private ICompanyPreferencesService _companyPreferencesService;

        /// <summary>
        /// Only hands the company file to the base class; no dependent services are created here,
        /// so constructing the object does not touch preferences or any other service.
        /// </summary>
        public CategoryService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Shared by IsCategoryRequired and TurnOnTrackingCategoryPreference, so delete validation
        /// and insert read and write preferences through one service instance.
        /// </summary>
        private ICompanyPreferencesService CompanyPreferencesService
        {
            // The ?? with assignment creates the service through the application's factory on the
            // first read and caches it, so later reads return the cached instance instead of
            // creating a new one.
            get { return _companyPreferencesService ?? (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile)); }
        }

        /// <summary>
        /// Convenience overload for callers without a session: it opens its own unit of work,
        /// performs the lookup inside it, and disposes the unit of work when the using block exits,
        /// after the result has been obtained.
        /// </summary>
        public ICategory GetCategoryByIdentifier(string identifier)
        {
            // Authorization is checked before any unit of work is opened; the inner overload
            // checks it again, so this path authorizes twice.
            Authorize();

            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetCategoryByIdentifier(unitOfWork, identifier);
            }
        }

        /// <summary>
        /// Overload for callers that already hold a session. The session is cast to IUnitOfWork and
        /// the base Repository to ICategoryRepository, so a session or repository of another kind
        /// fails with InvalidCastException before any query runs.
        /// </summary>
        public ICategory GetCategoryByIdentifier(IDataSession ds, string identifier)
        {
            Authorize();
            return ((ICategoryRepository)Repository).GetCategoryByIdentifier((IUnitOfWork)ds, identifier);
        }

        /// <summary>
        /// Counts categories inside the caller's session, using the same two casts as the
        /// identifier lookup, so the same cast rules apply.
        /// </summary>
        public int GetCategoryCount(IDataSession dataSession)
        {
            Authorize();
            return ((ICategoryRepository)Repository).GetCategoryCount((IUnitOfWork)dataSession);
        }

        /// <summary>
        /// Builds at most three results: one for an employee payment template reference, one for
        /// any reference from the listed events, orders, quotes, templates and payroll records, and
        /// one for a bank feed rule reference. For example, a category used only by a sale order,
        /// with categories not required, yields a single WarnCategoryInUse warning.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ICategory itemToDelete)
        {
            var validationResults = new List<IValidationResult>();

            // This check is kept outside the combined chain below and is always an Error, whatever
            // the company preferences say.
            if (IsCategoryReferencedByEmployeePaymentTemplate(ds, itemToDelete))
            {
                validationResults.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.CantDeleteCategoryInUseByTemplate,
                    Severity = Severity.Error
                });
            }

            // The || chain short-circuits, so it stops at the first service that reports a
            // reference, and at most one in-use result is added however many kinds of record use
            // the category. Every check reached creates its service through the factory, so the
            // order only affects how many services are created and queried, not the outcome.
            if (IsCategoryReferencedByEvent<ISaleEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IPurchaseEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<ICashPaymentService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<ICashReceiptService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IBuildItemEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IReceiveItemEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IInventoryAdjustmentEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IGeneralAccountingService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IReceivePaymentEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IPayRefundEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<IPayBillEventService>(ds, itemToDelete) ||
                IsCategoryReferencedByEvent<ITransferMoneyEventService>(ds, itemToDelete) ||
                IsCategoryReferencedBySaleOrder(ds, itemToDelete) ||
                IsCategoryReferencedBySaleQuote(ds, itemToDelete) ||
                IsCategoryReferencedByCashReceiptTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByCashPaymentTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByGeneralAccountingTemplate(ds, itemToDelete) ||
                IsCategoryReferencedBySaleOrderTemplate(ds, itemToDelete) ||
                IsCategoryReferencedBySaleTemplate(ds, itemToDelete) ||
                IsCategoryReferencedBySaleQuoteTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByPurchaseTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByPurchaseOrderTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByPurchaseQuoteTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByPurchaseOrder(ds, itemToDelete) ||
                IsCategoryReferencedByPurchaseQuote(ds, itemToDelete) ||
                IsCategoryReferencedByTransferMoneyTemplate(ds, itemToDelete) ||
                IsCategoryReferencedByEmployeePaymentEvent(ds, itemToDelete) ||
                IsCategoryReferencedByEmployeePayrollDetails(ds, itemToDelete))
            {
                // Severity follows the preferences. When tracking is on and categories are
                // required, deletion is refused with CantDeleteCategoryInUse; otherwise the same
                // situation is reported only as a WarnCategoryInUse warning.
                var validationResult = (IsCategoryRequired()
                    ? new ValidationResult
                    {
                        BusinessObject = itemToDelete,
                        Code = ValidationCodes.CantDeleteCategoryInUse,
                        Severity = Severity.Error
                    }
                    : new ValidationResult
                    {
                        BusinessObject = itemToDelete,
                        Code = ValidationCodes.WarnCategoryInUse,
                        Severity = Severity.Warning
                    });

                validationResults.Add(validationResult);
            }

            // Checked independently of the chain above, so a category used by both a transaction
            // and a bank feed rule produces two results.
            if (IsCategoryReferencedByBankFeedRule(ds, itemToDelete))
            {
                // The code is CantDeleteCategoryUsedby2Way in both cases; only the severity
                // changes with IsCategoryRequired.
                var validationResult = new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.CantDeleteCategoryUsedby2Way,
                    Severity = IsCategoryRequired() ? Severity.Error : Severity.Warning
                };
                validationResults.Add(validationResult);
            }

            // An empty list means no checked service reported a reference to the category.
            return validationResults;
        }

        /// <summary>
        /// Preferences are fetched again on every call, and a delete validation can call this
        /// twice, so both results are based on fresh reads.
        /// </summary>
        private bool IsCategoryRequired()
        {
            var companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

            // Both conditions must hold. With TrackCategories false and RequireCategory set to
            // Require, this returns false, and references produce warnings instead of errors.
            return companyPreferences.TrackCategories && companyPreferences.RequireCategory == PreferencesUseCategoryTrackingAction.Require;
        }

        /// <summary>
        /// T is the service interface requested from the factory. The created object must also
        /// implement ISAPIEventManagementServiceBase, or the cast throws InvalidCastException. This
        /// generic form covers the twelve event services listed at the top of the validation chain.
        /// </summary>
        private bool IsCategoryReferencedByEvent<T>(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIEventManagementServiceBase)CompanyFile.Application.CreateService<T>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Same query as the generic check, but the order, quote and template services below are
        /// cast to their own SAPI interfaces to reach HasEventsReferenceCategoryId.
        /// </summary>
        private bool IsCategoryReferencedBySaleOrder(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPISaleOrderService)CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedBySaleQuote(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPISaleQuoteService)CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// The purchase order and purchase quote checks follow the same pattern, with their own
        /// SAPI interfaces.
        /// </summary>
        private bool IsCategoryReferencedByPurchaseOrder(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByPurchaseQuote(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIPurchaseQuoteService)CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// The template checks from here on query each template service by the category id in the
        /// caller's session; a true result adds the single in-use result.
        /// </summary>
        private bool IsCategoryReferencedByPurchaseOrderTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIPurchaseOrderTemplateService)CompanyFile.Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByPurchaseTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIPurchaseEventTemplateService)CompanyFile.Application.CreateService<IPurchaseEventTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByTransferMoneyTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPITransferMoneyTemplateService)CompanyFile.Application.CreateService<ITransferMoneyTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByPurchaseQuoteTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIPurchaseQuoteTemplateService)CompanyFile.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedBySaleOrderTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPISaleOrderTemplateService)CompanyFile.Application.CreateService<ISaleOrderTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedBySaleQuoteTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPISaleQuoteTemplateService)CompanyFile.Application.CreateService<ISaleQuoteTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedBySaleTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPISaleEventTemplateService)CompanyFile.Application.CreateService<ISaleEventTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Removal counterpart of IsCategoryReferencedByEvent, with the same requirement that the
        /// created service implements ISAPIEventManagementServiceBase.
        /// </summary>
        private void RemoveCategoryReferencedByEvents<T>(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIEventManagementServiceBase)CompanyFile.Application.CreateService<T>(CompanyFile);

            eventService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByCashReceiptTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPICashReceiptEventTemplateService)CompanyFile.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByCashPaymentTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPICashPaymentEventTemplateService)CompanyFile.Application.CreateService<ICashPaymentEventTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByGeneralAccountingTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var eventService = (ISAPIGeneralAccountingEventTemplateService)CompanyFile.Application.CreateService<IGeneralAccountingEventTemplateService>(CompanyFile);

            return eventService.HasEventsReferenceCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Payroll template, event and details services use their own method names for the
        /// reference test rather than HasEventsReferenceCategoryId.
        /// </summary>
        private bool IsCategoryReferencedByEmployeePaymentTemplate(IDataSession ds, ICategory itemToDelete)
        {
            var templateService = (ISAPIEmployeePaymentTemplateService)CompanyFile.Application.CreateService<IEmployeePaymentTemplateService>(CompanyFile);

            return templateService.HasReferenceToCategoryId(ds, itemToDelete.Id);
        }

        private bool IsCategoryReferencedByEmployeePaymentEvent(IDataSession ds, ICategory itemToDelete)
        {
            var employeePaymentEventService = (ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile);

            return employeePaymentEventService.HasReferenceToCategoryId(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Payroll details expose HasReferencedToCategory, which takes the session and the category
        /// id.
        /// </summary>
        private bool IsCategoryReferencedByEmployeePayrollDetails(IDataSession ds, ICategory itemToDelete)
        {
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile);

            return employeePayrollDetailsService.HasReferencedToCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// The session argument is not passed on; the rule service is queried by category id alone.
        /// </summary>
        private bool IsCategoryReferencedByBankFeedRule(IDataSession ds, ICategory itemToDelete)
        {
            var ruleService = CompanyFile.Application.CreateService<IBankFeedRuleService>(CompanyFile);

            return ruleService.HasReferencedToCategory(itemToDelete.Id);
        }

        /// <summary>
        /// Collects the ids of register entries for the category inside the session, then deletes
        /// them through the register service. Select is deferred, so the ids are projected only as
        /// DeleteItems enumerates them, and DeleteItems is not given the session.
        /// </summary>
        private void DeleteCategoryRegisterEntries(IDataSession ds, ICategory itemToDelete)
        {
            var service = (ISAPICategoryRegisterService)CompanyFile.Application.CreateService<ICategoryRegisterService>(CompanyFile);
            var categoryRegisterIdList = service.GetItemsByCategory(ds, itemToDelete.Id).Select(cr => cr.Id);

            service.DeleteItems(categoryRegisterIdList);
        }

        /// <summary>
        /// Same pattern as the register cleanup, applied to the category cache entries.
        /// </summary>
        private void DeleteCategoryCacheEntries(IDataSession ds, ICategory itemToDelete)
        {
            var service = (ISAPICategoryCacheService)CompanyFile.Application.CreateService<ICategoryCacheService>(CompanyFile);
            var categoryCacheIdList = service.GetItemsByCategory(ds, itemToDelete.Id).Select(cr => cr.Id);

            service.DeleteItems(categoryCacheIdList);
        }

        /// <summary>
        /// Same pattern again, applied to the category balance entries.
        /// </summary>
        private void DeleteCategoryBalanceEntries(IDataSession ds, ICategory itemToDelete)
        {
            var service = (ISAPICategoryBalanceService)CompanyFile.Application.CreateService<ICategoryBalanceService>(CompanyFile);
            var categoryBalanceIdList = service.GetItemsByCategory(ds, itemToDelete.Id).Select(cr => cr.Id);

            service.DeleteItems(categoryBalanceIdList);
        }

        /// <summary>
        /// Runs the base hook first, then clears references from events, orders, quotes, templates,
        /// payroll records and bank feed rules, and finally deletes the category's derived
        /// register, cache and balance entries.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, ICategory itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);

            // These twelve services go through the generic helper, matching the twelve generic
            // checks in the validation chain.
            RemoveCategoryReferencedByEvents<ISaleEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IPurchaseEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<ICashPaymentService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<ICashReceiptService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IBuildItemEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IReceiveItemEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IInventoryAdjustmentEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IGeneralAccountingService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IReceivePaymentEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IPayRefundEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<IPayBillEventService>(ds, itemToDelete);
            RemoveCategoryReferencedByEvents<ITransferMoneyEventService>(ds, itemToDelete);

            // The order, quote and template services are not handled through the generic helper;
            // each is cast to its own SAPI interface before its references are removed.
            var saleOrderService = (ISAPISaleOrderService)CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile);
            saleOrderService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var saleQuoteService = (ISAPISaleQuoteService)CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile);
            saleQuoteService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var saleEventTemplateService = (ISAPISaleEventTemplateService)CompanyFile.Application.CreateService<ISaleEventTemplateService>(CompanyFile);
            saleEventTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var saleOrderTemplateService = (ISAPISaleOrderTemplateService)CompanyFile.Application.CreateService<ISaleOrderTemplateService>(CompanyFile);
            saleOrderTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var saleQuoteTemplateService = (ISAPISaleQuoteTemplateService)CompanyFile.Application.CreateService<ISaleQuoteTemplateService>(CompanyFile);
            saleQuoteTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var purchaseOrderService = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
            purchaseOrderService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var purchaseQuoteService = (ISAPIPurchaseQuoteService)CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile);
            purchaseQuoteService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var purchaseEventTemplateService = (ISAPIPurchaseEventTemplateService)CompanyFile.Application.CreateService<IPurchaseEventTemplateService>(CompanyFile);
            purchaseEventTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var purchaseOrderTemplateService = (ISAPIPurchaseOrderTemplateService)CompanyFile.Application.CreateService<IPurchaseOrderTemplateService>(CompanyFile);
            purchaseOrderTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var purchaseQuoteTemplateService = (ISAPIPurchaseQuoteTemplateService)CompanyFile.Application.CreateService<IPurchaseQuoteTemplateService>(CompanyFile);
            purchaseQuoteTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var cashPaymentTemplateService = (ISAPICashPaymentEventTemplateService)CompanyFile.Application.CreateService<ICashPaymentEventTemplateService>(CompanyFile);
            cashPaymentTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var cashReceiptTemplateService = (ISAPICashReceiptEventTemplateService)CompanyFile.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile);
            cashReceiptTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var generalAccountingTemplateService = (ISAPIGeneralAccountingEventTemplateService)CompanyFile.Application.CreateService<IGeneralAccountingEventTemplateService>(CompanyFile);
            generalAccountingTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            var transferMoneyTemplateService = (ISAPITransferMoneyTemplateService)CompanyFile.Application.CreateService<ITransferMoneyTemplateService>(CompanyFile);
            transferMoneyTemplateService.RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            // The created service is cast to ISAPIEmployeePaymentEventService and then to
            // ISAPIEventManagementServiceBase to reach RemoveCategoryReferencedByEvents, so it
            // must implement both interfaces.
            var employeePaymentEventService = (ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile);
            ((ISAPIEventManagementServiceBase)employeePaymentEventService).RemoveCategoryReferencedByEvents(ds, itemToDelete.Id);

            // Payroll details use RemoveCategoryReferenced, which takes the session and the
            // category id.
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile);
            employeePayrollDetailsService.RemoveCategoryReferenced(ds, itemToDelete.Id);

            // Like the bank feed reference check, the bank feed rule removal works by category id
            // without the session.
            var ruleService = CompanyFile.Application.CreateService<IBankFeedRuleService>(CompanyFile);
            ruleService.RemoveCategoryReferenced(itemToDelete.Id);

            // Derived entries are deleted last, after every reference to the category has been
            // cleared.
            DeleteCategoryRegisterEntries(ds, itemToDelete);
            DeleteCategoryCacheEntries(ds, itemToDelete);
            DeleteCategoryBalanceEntries(ds, itemToDelete);
        }

        /// <summary>
        /// The preference is switched on before the base insert runs, so saving any category,
        /// including the first one, leaves category tracking enabled.
        /// </summary>
        protected override void OnInsertItem(IDataSession ds, ICategory item)
        {
            // SetPreferences is not given ds, so the preference change is made through the
            // preferences service rather than through the insert's session.
            TurnOnTrackingCategoryPreference();

            base.OnInsertItem(ds, item);
        }

        /// <summary>
        /// Writes preferences only when tracking is currently off, so later inserts cause no
        /// preference write. RequireCategory is left unchanged.
        /// </summary>
        private void TurnOnTrackingCategoryPreference()
        {
            var preference = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

            if (!preference.TrackCategories)
            {
                preference.TrackCategories = true;
                CompanyPreferencesService.SetPreferences(preference);
            }
        }

        /// <summary>
        /// Holds validation results for a category detail process. The constructor sets an empty
        /// sequence, so a new instance never exposes null unless a caller assigns it.
        /// </summary>
        public class CategoryDetailProcessReturn
        {
            public CategoryDetailProcessReturn()
            {
                // Enumerable.Empty returns an empty sequence, so callers can enumerate the results
                // without a null check on a fresh instance.
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }
    }
}
