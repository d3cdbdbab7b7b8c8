/*
 * Provides the sale-order service. It creates blank order lines, hands out order numbers, builds
 * orders from sale quotes, and recalculates line tax. It also hooks the generic insert, update and
 * delete steps to write contact logs, update or delete the originating quote, save back to a
 * source template and clean up activity slip transactions. The tax-setting methods follow a fixed
 * order: build a tax transaction for the chosen line, then re-apportion tax on every later line,
 * because each calculation reads the whole voucher's line data. The preferences service and the
 * slip-transaction service are cached lazily in fields. The tax service is created once in the
 * constructor and shared by every tax method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.VersionIndependent.TypeSystem;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using Framework = VALNEVIK.Huxley.BusinessLayer.Framework;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.Exceptions;
using Queries = VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Queries.SaleOrder;
using CompanyFileSchema = VALNEVIK.CompanyFileSchema;

namespace VALNEVIK.Huxley.Services.Accounting.OrderQuote
{
    using VALNEVIK.Huxley.VersionIndependent.Utilities;
    using VALNEVIK.Huxley.VersionIndependent.Utilities.Reflection;

    /// <summary>
    /// Sale-order service built on the generic order voucher service. It adds order-specific line
    /// factories, quote and template handling, and line tax calculation to the base insert, update,
    /// delete and validation pipeline.
    /// </summary>
    [RegisterProfiledType(typeof(ISaleOrderService))]
    [EndpointContract(typeof(IIntSaleOrderService))]
    public class SaleOrderService
        : OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>,
            ISAPISaleOrderService,
            IIntSaleOrderService
    {
        /// <summary>
        /// Created once in the constructor and cast to the service interface that exposes the
        /// line-level tax calculations. Every SetTax, re-apportion and tax-transaction helper below
        /// goes through this instance.
        /// </summary>
        private readonly ISAPITaxService _taxServiceLocal;
        /// <summary>
        /// Stays null until the CompanyPreferencesService property first reads it. After that the
        /// same instance is reused for every preference lookup.
        /// </summary>
        private ICompanyPreferencesService _companyPreferencesService;
        /// <summary>
        /// Filled by the SlipTransactionService property. If the created service does not implement
        /// the cast interface, the field stays null and creation is attempted again on the next
        /// access.
        /// </summary>
        private ISAPIActivitySlipTransactionService _slipTransactionService;

        public SaleOrderService(ICompanyFile cf)
            : base(cf)
        {
            // The tax service is resolved through the application for this company file, so it
            // works against the same file as the rest of the service.
            _taxServiceLocal = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
        }

        #region IIntSaleOrderService Members

        /// <summary>
        /// Each of the line factories below calls Authorize before the repository is asked for
        /// anything, so an unauthorised caller never receives a blank line.
        /// </summary>
        public ISaleOrderLine GetNewLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewLine();
        }

        /// <summary>
        ///   Create a new item line 
        /// </summary>
        /// <returns> An item line </returns>
        public ISaleOrderItemLine GetNewItemLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewItemLine();
        }

        /// <summary>
        ///   Create a new freight line 
        /// </summary>
        /// <returns> A freight line </returns>
        public ISaleOrderFreightLine GetNewFreightLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewFreightLine();
        }

        public ISaleOrderSubTotalLine GetNewSubTotalLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewSubTotalLine();
        }

        public ISaleOrderHeaderLine GetNewHeaderLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewHeaderLine();
        }

        public ISaleOrderTimeBillingLine GetNewTimeBillingLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewTimeBillingLine();
        }

        public ISaleOrderAdjustmentLine GetNewAdjustmentLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewAdjustmentLine();
        }

        public ISaleOrderMiscellaneousLine GetNewMiscellaneousLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewMiscellaneousLine();
        }

        public ISaleOrderProfessionalLine GetNewProfessionalLine()
        {
            Authorize();
            return SaleOrderRepository.GetNewProfessionalLine();
        }

        /// <summary>
        /// The SeparateSalesIdentifiers preference decides the counter. When it is set, orders draw
        /// from their own sequence; otherwise orders and invoices are numbered from the shared
        /// sale-invoice sequence. The preference is read on every call, so a change takes effect on
        /// the next number.
        /// </summary>
        public string GetNextEventId()
        {
            return
                CompanyPreferencesService.GetPreferences().SeparateSalesIdentifiers
                    ? GetSequenceNumber(IdentifierSequenceEventType.SaleOrder)
                    : GetSequenceNumber(IdentifierSequenceEventType.SaleInvoice);
        }

        /// <summary>
        /// Miscellaneous sales always use their own sequence, whatever the preference says.
        /// </summary>
        public string GetNextMiscEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.MiscSale);
        }

        #endregion

        #region OrderVoucherService Implementation

        /// <summary>
        ///   Perform any actions which should run after the item has been deleted
        /// </summary>
        /// <param name="ds"> The datasession in use </param>
        /// <param name="itemThatWasDeleted"> The item which was deleted </param>
        protected override void OnAfterItemDelete(IDataSession ds, ISaleOrder itemThatWasDeleted)
        {
            ((IUnitOfWork)ds).SubmitChanges();
            // Pending changes, including the deletion itself, are submitted before the base
            // handler and the quote-reference lookup run against the data session.
            base.OnAfterItemDelete(ds, itemThatWasDeleted);

            // Orders without an activity slip transaction need no further cleanup.
            if (!itemThatWasDeleted.ActivitySlipTransactionId.HasValue)
            {
                return;
            }

            //Delete SlipTransaction if the transactionId is not used by a SaleQuote
            var saleQuoteService =
                (ISAPISaleQuoteService)CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile);
            // The value is known to be present at this point, so the conversion cannot see null.
            var transactionId = Convert.ToInt32(itemThatWasDeleted.ActivitySlipTransactionId);
            // The slip transaction can be shared with a sale quote, so it is deleted only when no
            // quote still refers to it. If the quote service cannot be obtained, the slip
            // transaction is kept.
            if (saleQuoteService != null && !saleQuoteService.HasReferenceForActivitySlipTransactionId(ds, transactionId))
            {
                var itemToDelete = this.SlipTransactionService.GetItemById(ds, transactionId);
                this.SlipTransactionService.DeleteItem(ds, itemToDelete);
            }
        }

        #endregion

        #region ISAPISaleService Members

        /// <summary>
        /// Builds a new order from a quote in three steps. The repository copies the quote, item
        /// lines get a location filled in, and the event id is taken from the quote when
        /// preferences link quotes to invoices. A null quote throws ArgumentNullException. If the
        /// repository returns nothing, InvalidOperationException is thrown.
        /// </summary>
        public ISaleOrder GetSaleOrder(ISaleQuote sourceQuote)
        {
            if (sourceQuote == null)
            {
                throw new ArgumentNullException("sourceQuote");
            }

            ISaleOrder saleInvoice = SaleOrderRepository.GetSaleOrder((ISAPISaleQuote)sourceQuote);

            if (saleInvoice == null)
            {
                throw new InvalidOperationException(
                    string.Format("Failed to create a sale order for a given sale quote.{0}", sourceQuote));
            }

            // Locations are filled in before the order is returned, so inventoried item lines
            // never come back without one.
            UpdateInventoryItems(saleInvoice.Lines.OfType<ISaleOrderItemLine>());

            // Set last, so the order gets null here unless the LinkQuoteToInvoice preference is
            // on.
            saleInvoice.EventId = GetEventId(sourceQuote);

            return saleInvoice;
        }

        /// <summary>
        /// Fills LocationId only on lines that have an item, whose item exists and is inventoried,
        /// and that have no location yet. Lines that already have a location are never overwritten.
        /// </summary>
        private void UpdateInventoryItems(IEnumerable<ISaleOrderItemLine> saleOrderItemLines)
        {
            var locationRepo = (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();
            using (var uow = this.CompanyFile.GetSummaryDataSession())
            {
                // The location count is read once for the whole batch. For example, with three
                // locations every qualifying line gets its item's DefaultSellLocationId; with one
                // location every line gets the company default location.
                bool multipleLocation = locationRepo.ItemCount(uow) > 1;
                foreach (ISaleOrderItemLine item in
                    saleOrderItemLines.Where(
                        x => x.ItemId.HasValue))
                {
                    var itemObj = this.ItemRepository.GetItemById(uow, item.ItemId.Value);
                    if ((itemObj != null) && itemObj.IsInventoried && !item.LocationId.HasValue)
                    {
                        item.LocationId = multipleLocation
                                              ? itemObj.InventoriedItem.DefaultSellLocationId
                                              : LocationRepository.GetDefaultLocation(uow).Id;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the LinkQuoteToInvoice preference on each call. When it is off the order number is
        /// left null; when it is on, the quote's number is reused unchanged.
        /// </summary>
        private string GetEventId(ISaleQuote sourceQuote)
        {
            if (!CompanyPreferencesService.GetPreferences().LinkQuoteToInvoice)
            {
                return null;
            }

            return sourceQuote.EventId;
        }


        /// <summary>
        ///  Performs tasks after the item has been successfully updated
        /// </summary>
        /// <param name="ds"> The datasession in use</param>
        /// <param name="item">The item to update</param>
        protected override void OnUpdateItem(IDataSession ds, ISaleOrder item)
        {
            // Remainders are spread across the financial lines before the base update persists
            // them. The contact log entry is written only after the base update has run.
            DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<ISaleOrderFinancialLine>(), item);
            base.OnUpdateItem(ds, item);
            UpdateCardInformation(ds, item);
        }

        /// <summary>
        /// Performs tasks after the item has been successfully inserted
        /// </summary>
        /// <param name="ds"> The datasession in use </param>
        /// <param name="item"> The item to insert </param>
        protected override void OnInsertItem(IDataSession ds, ISaleOrder item)
        {
            DistributeRemainderHelper.DistributeRemainders(item.Lines.OfType<ISaleOrderFinancialLine>(), item);
            // Order of the post-insert steps: the base insert runs first, then the company's last
            // sale number, the contact log, the originating quote and finally template handling.
            // The template steps run only when the order came from a template.
            base.OnInsertItem(ds, item);

            //MYOBHUX - 1355
            UpdateCompanyLastSaleInvoiceNumber(item);

            UpdateCardInformation(ds, item);
            UpdateOriginatingQuote(ds, (ISAPISaleOrder)item);
            // An order created from a template is saved back into that template. Every schedule
            // tied to the template is then rescheduled from the order's DateOccurred.
            if (item.SourceTemplateId.HasValue)
            {
                //Save2Template
                var templateService =
                    (ISAPISaleOrderTemplateService)
                    this.Application.CreateService<ISaleOrderTemplateService>(this.CompanyFile);
                templateService.Save2Template(ds, (ISAPISaleOrder)item);

                //Reschedule source action
                var sourceSchedules =
                    ((ISAPICreateSaleOrderFromTemplateActionService)
                     this.Application.CreateService<ICreateSaleOrderFromTemplateActionService>(this.CompanyFile))
                        .GetSchedulesByTemplateId(ds, item.SourceTemplateId.Value);
                ((ISAPIPeriodicScheduleService)
                 this.Application.CreateService<IPeriodicScheduleService>(this.CompanyFile))
                    .Reschedule(ds, sourceSchedules, item.DateOccurred);
            }
        }

        /// <summary>
        /// MYOBHUX - 1355
        /// </summary>
        private void UpdateCompanyLastSaleInvoiceNumber(ISaleOrder item)
        {
            // Only numeric order numbers update the company setting. For example, "00123" stores
            // 123, while "INV12" fails TryParse and leaves the settings untouched.
            int tempEventIdInt;
            if (Int32.TryParse(item.EventId, out tempEventIdInt))
            {
                var service = CompanyFile.Application.CreateService<ICompanySettingsService>(CompanyFile);
                var settings = (IIntCompanySettings)service.GetSettings();
                settings.LastSaleInvoiceNumber = tempEventIdInt;
                service.SetSettings(settings);
            }
        }


        /// <summary>
        /// Update card information after insert
        /// </summary>
        /// <param name="ds">Active unit of work</param>
        /// <param name="item">Newly inserted model</param>
        private void UpdateCardInformation(IDataSession ds, ISaleOrder item)
        {
            // A contact log is written only when the AutoLogForSales preference is on and the
            // order has a card.
            if (((IIntCompanyPreferences)this.CompanyPreferencesService.GetPreferences()).AutoLogForSales)
            {
                if (item.CardId.HasValue)
                {
                    var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(this.CompanyFile);
                    var log = contactLogService.GetNewItem(ds, item.CardId.Value);
                    log.ContactDate = item.DateOccurred;
                    // The logged total is the tax-inclusive amount, formatted with the current
                    // culture's currency format. For example, with an amount of 100 and tax of 10
                    // under an en-US culture, the note reads "Order No. 42 for $110.00".
                    var total = item.Amount.Value + item.EffectiveTaxAmount.Value;
                    var totalFormated = total.ToString("C");
                    log.Notes = "Order No. " + item.EventId + " for " + totalFormated;
                    contactLogService.InsertItem(ds, log, true);
                }
            }
        }

        /// <summary>
        /// Update originating quote if "Delete invoice quote after invoicing" is checked in preference
        /// </summary>
        /// <param name="ds">Active unit of work</param>
        /// <param name="item">Newly inserted model</param>
        private void UpdateOriginatingQuote(IDataSession ds, ISAPISaleOrder item)
        {
            // Acts only when the order came from a quote and the DeleteInvoiceQuote preference is
            // on; otherwise the quote and the order's links to it are left alone.
            if (item.OriginatingQuoteId != null)
            {
                var preferences = (IIntCompanyPreferences)this.CompanyPreferencesService.GetPreferences();
                if (preferences.DeleteInvoiceQuote)
                {
                    // The id is captured before the order's references are cleared, because it is
                    // needed afterwards to find and delete the quote.
                    var quoteId = item.OriginatingQuoteId.Value;
                    //nullify SCS reference
                    item.OriginatingQuoteId = null;
                    //nullify ASCS reference
                    item.ActivitySlipTransactionId = null;

                    // References are removed from every aggregate before the quote itself is
                    // deleted, so nothing still points at the quote when it goes.
                    DeleteReferencesToQuoteOnAllAggregates(ds, quoteId);
                    DeleteSourceQuote(ds, quoteId);
                }
            }
        }

        private void DeleteReferencesToQuoteOnAllAggregates(IDataSession ds, int quoteId)
        {
            //sale event must be done first so that the sale event's 
            //OriginatingQuoteId = null is updated before the SQ is deleted
            var saleEventService = this.CompanyFile.Application.CreateService<ISaleEventService>(this.CompanyFile) as ISAPISaleEventService;
            if (saleEventService != null)
            {
                saleEventService.DeleteQuoteReferences(ds, quoteId);
            }
            // After sale events, orders that reference the quote are cleared.
            DeleteQuoteReferences(ds, quoteId);
        }

        /// <summary>
        /// Clears both the quote link and the slip transaction link on every order created from the
        /// given quote. The list is materialized before the loop, so each UpdateItem runs after the
        /// query has been fully read.
        /// </summary>
        public void DeleteQuoteReferences(IDataSession ds, int quoteId)
        {
            var invoices = SaleOrderRepository.GetOrdersByOriginatingQuoteId((IUnitOfWork)ds, quoteId).ToListWithCheck();
            foreach (ISAPISaleOrder invoice in invoices)
            {
                invoice.OriginatingQuoteId = null;
                invoice.ActivitySlipTransactionId = null;
                UpdateItem(ds, invoice, false);
            }
        }

        /// <summary>
        /// Clears BackOrderedEventId on every order back-ordered from the given sale event. It
        /// writes straight to the repository, so the OnUpdateItem steps of this service do not run
        /// for these orders.
        /// </summary>
        public void DeleteInvoiceReferences(IDataSession ds, int saleInvoiceId)
        {
            var backOrders = SaleOrderRepository.GetSaleOrdersByBackOrderSaleEventId((IUnitOfWork)ds, saleInvoiceId).ToListWithCheck();
            foreach (ISAPISaleOrder backOrder in backOrders)
            {
                backOrder.BackOrderedEventId = null;
                this.SaleOrderRepository.Update((IUnitOfWork)ds, backOrder);
            }
        }

        /// <summary>
        /// Passes straight through to the repository for the given template id; no authorization or
        /// validation happens here.
        /// </summary>
        public void RemoveSaleOrderTemplateReferenceBySourceTemplateId(
            VALNEVIK.Huxley.API.Core.IDataSession ds,
            int sourceTemplateId)
        {
            ((ISaleOrderRepository)this.Repository).RemoveSaleOrderTemplateReferenceBySourceTemplateId(
                (IUnitOfWork)ds,
                sourceTemplateId);
        }

        /// <summary>
        /// Deletes the quote through the quote service, so that service's own delete handling runs.
        /// When the service cannot be cast, nothing is deleted.
        /// </summary>
        private void DeleteSourceQuote(IDataSession ds, int id)
        {
            //and delete the sale quote if it exists
            var quoteService = this.CompanyFile.Application.CreateService<ISaleQuoteService>(this.CompanyFile) as ISAPISaleQuoteService;
            if (quoteService == null)
            {
                return;
            }
            ISaleQuote quoteToDelete =  quoteService.GetItemById(ds, id);
            quoteService.DeleteItem(ds, quoteToDelete);
        }

        /// <summary>
        /// Calls any additional validation specific to the deletion
        /// </summary>
        /// <param name="ds"> The data session in use </param>
        /// <param name="itemToDelete"> The item to potentially delete </param>
        /// <returns> A list of validation issues </returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ISaleOrder itemToDelete)
        {
            // Base delete checks are kept, and at most one more result is added here.
            var validationResults = new List<IValidationResult>();
            validationResults.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

            // A nonzero paid-to-date blocks deletion straight away and skips the repository
            // checks. Otherwise, linked customer payments or allocated sale returns block it too.
            if (itemToDelete.PaidToDate.Value != 0 || this.AnyEventsLinkedToSale(ds, itemToDelete))
            {
                validationResults.Add(
                    new ValidationResult
                        {
                            BusinessObject = itemToDelete,
                            Code = ValidationCodes.EventReferredToByOtherEvent
                        });
            }
            return validationResults;
        }

        /// <summary>
        /// Returns true as soon as the first kind of link is found, checking payments before
        /// returns.
        /// </summary>
        private bool AnyEventsLinkedToSale(IDataSession ds, ISaleOrder saleOrder)
        {
            if (
                ((IReceivePaymentEventRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIReceivePaymentEvent>()).
                    HasAnyPaymentsForOrder((IUnitOfWork)ds, saleOrder.Id))
            {
                return true;
            }
            if (
                ((ISettleSaleReturnEventRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPISettleSaleReturnEvent>()).
                    HasAnyReturnsAllocatedForSaleOrder((IUnitOfWork)ds, saleOrder.Id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens its own unit of work for callers that have no data session, after Authorize, and
        /// delegates to the overload below.
        /// </summary>
        public IEnumerable<ISaleOrder> GetSaleOrders(int? cardId, DateTime @from, DateTime to)
        {
            Authorize();
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                return this.GetSaleOrders(uow, cardId, from, to);
            }
        }

        /// <summary>
        /// The date range is always applied; the card filter is added only when cardId has a value,
        /// so null returns orders for every card in the range.
        /// </summary>
        public IEnumerable<ISaleOrder> GetSaleOrders(IDataSession ds, int? cardId, DateTime from, DateTime to)
        {
            var query = new SaleOrderQuery();
            if (cardId.HasValue)
            {
                query.Add(new CardIdCriterion(cardId.Value));
            }
            query.Add(new DateOccurredBetweenCriterion(from, to));
            return SaleOrderRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Authorized wrapper that opens its own unit of work for the lookup below.
        /// </summary>
        public ISaleOrder GetSaleOrdersByBackOrderSaleEventId(int saleEventId)
        {
            Authorize();
            using (var uow = this.CompanyFile.GetNewUnitOfWork())
            {
                return (this.GetSaleOrdersByBackOrderSaleEventId(uow, saleEventId));
            }
        }

        /// <summary>
        /// Returns only the first matching order, or null when no order was back-ordered from that
        /// sale event.
        /// </summary>
        public ISaleOrder GetSaleOrdersByBackOrderSaleEventId(IDataSession ds, int saleEventId)
        {
            return SaleOrderRepository.GetSaleOrdersByBackOrderSaleEventId((IUnitOfWork)ds, saleEventId).FirstOrDefault();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved from the repository factory on every access; unlike the preferences service,
        /// the repository is not cached.
        /// </summary>
        private ISaleOrderRepository SaleOrderRepository
        {
            get { return (ISaleOrderRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>(); }
        }

        private ILocationRepository LocationRepository
        {
            get { return (ILocationRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>(); }
        }

        private IItemRepository ItemRepository
        {
            get { return (IItemRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>(); }
        }

        /// <summary>
        /// Lazily created on first use and cached in the field for the life of this service.
        /// </summary>
        private ICompanyPreferencesService CompanyPreferencesService
        {
            get
            {
                return this._companyPreferencesService ??
                       (this._companyPreferencesService =
                        this.CompanyFile.Application.CreateService<ICompanyPreferencesService>(this.CompanyFile));
            }
        }

        /// <summary>
        /// Each of the reference checks below builds a single-criterion query and reports whether
        /// any order matches. Callers use them to decide whether the referenced record is still in
        /// use.
        /// </summary>
        public bool HasOrdersReferenceShippingMethodId(IDataSession ds, int shippingMethodId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderShippingMethodIdCriterion(shippingMethodId));
            return ((ISaleOrderRepository)Repository).GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        public bool HasOrdersReferenceReferralSourceId(IDataSession ds, int referralSourceId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderReferralSourceIdCriterion(referralSourceId));
            return SaleOrderRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Returns every order for the given salesperson, using the caller's data session.
        /// </summary>
        public IEnumerable<ISAPISaleOrder> GetSaleOrderBySalesPersonId(IDataSession ds, int salesPersonId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SalesPersonIdCriterion(salesPersonId));
            return SaleOrderRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// True when the repository counts at least one order for the job.
        /// </summary>
        public bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return this.SaleOrderRepository.GetSaleOrdersByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        /// <summary>
        /// Clears JobId only on financial lines that carry the given job; lines with other jobs
        /// keep theirs. Each touched order is saved without validation, so the removal cannot be
        /// blocked by other issues on the order.
        /// </summary>
        public void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (ISAPISaleOrder saleOrder in SaleOrderRepository.GetSaleOrdersByJobId((IUnitOfWork)ds, jobId).ToListWithCheck())
            {
                foreach (ISaleOrderFinancialLine itemLine in saleOrder.Lines.OfType<ISaleOrderFinancialLine>())
                {
                    if (itemLine.JobId == jobId)
                    {
                        itemLine.JobId = null;
                    }
                }
                UpdateItemWithNoValidation(ds, saleOrder);
            }
        }

        /// <summary>
        /// Counts orders in the given category; any count above zero means the category is still
        /// referenced.
        /// </summary>
        public bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderCategoryIdCriterion(categoryId));
            return SaleOrderRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        /// <summary>
        /// Same query as the check above, but it returns the matching orders themselves.
        /// </summary>
        private IEnumerable<ISAPISaleOrder> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderCategoryIdCriterion(categoryId));
            return SaleOrderRepository.GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// The matches are materialized before any order is changed. Each order's category is then
        /// cleared and saved without validation.
        /// </summary>
        public void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPISaleOrder saleOrder in GetEventsReferenceCategoryId(ds, categoryId).ToListWithCheck())
            {
                saleOrder.CategoryId = null;
                UpdateItemWithNoValidation(ds, saleOrder);
            }
        }

        /// <summary>
        /// Uses HasAnyItems rather than a count, but answers the same yes-or-no question.
        /// </summary>
        public bool HasOrdersReferenceAccountId(IDataSession ds, int accountId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderAccountIdCriterion(accountId));
            return SaleOrderRepository.HasAnyItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// True when at least one order belongs to the card.
        /// </summary>
        public bool HasReferenceCardId(IDataSession ds, int cardId)
        {
            var query = new SaleOrderQuery();
            query.Add(new SaleOrderCardIdCriterion(cardId));
            return SaleOrderRepository.GetItemCount((IUnitOfWork)ds, query) > 0;
        }

        #endregion

        #region ISAPISaleOrderService: TAX ON SELECTED LINES
        /// <summary>
        /// Applies tax-exclusive tax to one line, then re-apportions every later line. Every
        /// failure, including the argument checks, the cast of a non-financial line and a rejected
        /// adjustment line, is rethrown wrapped as TaxCalculationError.
        /// </summary>
        public ISaleOrder SetTaxLocally(
            ISaleOrder saleOrder,
            int lineIndex,
            ITaxCode taxCode,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            try
            {
                if (saleOrder == null) throw new ArgumentNullException("saleOrder");

                if (lineIndex < 0)
                {
                    throw new ArgumentOutOfRangeException("lineIndex");
                }
                // Header and subtotal lines are not financial lines, so selecting one makes this
                // cast throw; that error is wrapped like the rest.
                var selectedLine = (ISaleOrderFinancialLine)saleOrder.Lines.ElementAt(lineIndex);

                if (selectedLine is ISaleOrderAdjustmentLine)
                {
                    throw new HuxleyApplicationException(
                        ExceptionCodes.InvalidPropertyValue,
                        "An adjustment line must use the other SetTax.");
                }

                ((ISAPISaleOrderFinancialLine)selectedLine).IsTaxBasePrice = false;
                // A null tax code removes the line's tax. The IsTaxBasePrice flag is still cleared
                // first.
                if (taxCode == null)
                {
                    selectedLine.TaxTransaction = null;
                }
                else
                {
                    // lineDatas holds only financial lines, each tagged with its position in the
                    // voucher, so the voucher index is looked up in it rather than used directly.
                    var lineDatas = CreateLineDataList(saleOrder).ToList();
                    int lineNo =
                        OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.FindDataLineInEventLines(
                            lineDatas,
                            lineIndex);
                    selectedLine.TaxTransaction = this._taxServiceLocal.CreateTaxTransactionForLineTaxExclusive(
                        selectedLine,
                        lineDatas,
                        lineNo,
                        saleOrder.DateOccurred,
                        true,
                        taxCode,
                        saleOrder);
                }

                // Later lines are re-apportioned only when there are any, because ReapportionTaxes
                // throws for a start index past the last line.
                if ((lineIndex + 1) < saleOrder.Lines.Count)
                {
                    this.ReapportionTaxes(saleOrder, lineIndex + 1, true, true, taxCodeMetaData);
                }
                return saleOrder;
            }
            catch (Exception ex)
            {
                throw new HuxleyApplicationException(ExceptionCodes.TaxCalculationError, ex);
            }
        }

        /// <summary>
        /// Tax-inclusive variant: the caller gives the gross amount, and the line's net amount is
        /// derived from it. Unlike the overload above, adjustment lines are accepted here and
        /// exceptions are not wrapped.
        /// </summary>
        public ISaleOrder SetTaxLocally(
            ISaleOrder saleOrder,
            int lineIndex,
            ITaxCode taxCode,
            decimal taxInclusiveAmount,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            var line = (ISaleOrderFinancialLine)saleOrder.Lines.ElementAt(lineIndex);
            CheckSetTaxParameters(saleOrder, line);

            ((ISAPISaleOrderFinancialLine)line).IsTaxBasePrice = false;
            // An order with no exchange rate is treated as having a rate of 1.
            var exchangeRate = saleOrder.CurrencyExchangeRate.GetValueOrDefault(1);

            if (line is ISaleOrderAdjustmentLine)
            {
                // With a tax code, an adjustment line gets a transaction built from the whole
                // inclusive amount and its amount fields are left unchanged. With no tax code, the
                // inclusive amount becomes the line amount.
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineValues(line, saleOrder.IsForeignSale, exchangeRate, taxInclusiveAmount);
                }
                else
                {
                    line.TaxTransaction = this._taxServiceLocal.CreateTaxTransaction(
                            taxCode,
                            saleOrder.DateOccurred,
                            taxInclusiveAmount,
                            true,
                            true,
                            saleOrder);
                }
            }
            else
            {
                // The voucher position of the line is used both to find its line data and to
                // decide where re-apportioning starts.
                var lineNoInVoucher = saleOrder.Lines.IndexOf(line);

                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineValues(line, saleOrder.IsForeignSale, exchangeRate, taxInclusiveAmount);
                }
                else
                {
                    var lineDatas = CreateLineDataList(saleOrder).ToList();
                    var lineNo =
                        OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.FindDataLineInEventLines(
                            lineDatas,
                            lineNoInVoucher);

                    var taxTransaction = this.CreateTaxTransactionForLineTaxInclusive(
                        saleOrder,
                        lineNo,
                        true,
                        (ISAPITaxCode)taxCode,
                        taxInclusiveAmount);
                    line.TaxTransaction = taxTransaction;

                    // Net equals gross minus tax. For example, 110 inclusive with 10 tax stores
                    // 100. For a foreign sale, 110 foreign with 10 foreign tax at a rate of 0.5
                    // stores 100 foreign and 200.00 local.
                    var actualAmount = taxInclusiveAmount
                                       - (saleOrder.IsForeignSale
                                              ? taxTransaction.EffectiveTaxAmountForeign
                                              : taxTransaction.EffectiveTaxAmount.Value);
                    SetLineValues(line, saleOrder.IsForeignSale, exchangeRate, actualAmount);
                }

                // Later lines are re-apportioned on the tax-inclusive path, which keeps each later
                // line's gross fixed. Adjustment lines never trigger this.
                if (lineNoInVoucher + 1 < saleOrder.Lines.Count)
                {
                    this.ReapportionTaxes(saleOrder, lineNoInVoucher + 1, false, true, taxCodeMetaData);
                }
            }
            return saleOrder;
        }

        /// <summary>
        /// Public entry point that passes no tax-code metadata, so re-apportioning looks codes up
        /// without a prepared map.
        /// </summary>
        public ISaleOrder SetTax(ISaleOrder saleOrder, int lineIndex, ITaxCode taxCode)
        {
            return SetTaxLocally(saleOrder, lineIndex, taxCode, null);
        }

        /// <summary>
        /// Public tax-inclusive entry point that also passes no tax-code metadata.
        /// </summary>
        public ISaleOrder SetTax(ISaleOrder saleOrder, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
        {
            return SetTaxLocally(saleOrder, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        /// <summary>
        /// Sets tax on a line from an explicit tax basis amount rather than from the line amount.
        /// Adjustment lines are rejected. Afterwards, only later lines that are also basis-priced
        /// are re-apportioned.
        /// </summary>
        public ISaleOrder SetTaxBasePriceLocally(
            ISaleOrder saleOrder,
            int lineIndex,
            ITaxCode taxCode,
            decimal taxBasisAmount,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            var line = (ISaleOrderFinancialLine)saleOrder.Lines.ElementAt(lineIndex);
            CheckSetTaxParameters(saleOrder, line);

            if (line is ISaleOrderAdjustmentLine)
            {
                throw new HuxleyApplicationException(
                    ExceptionCodes.InvalidPropertyValue,
                    "An adjustment line must use the other SetTax.");
            }

            var lineNo = saleOrder.Lines.IndexOf(line);
            // Clearing the tax leaves IsTaxBasePrice as it was; the flag is set only when a tax
            // code is applied.
            if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                ((ISAPISaleOrderFinancialLine)line).IsTaxBasePrice = true;
                var lineDatas = CreateLineDataList(saleOrder).ToList();
                var intLineIndex =
                    OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.FindDataLineInEventLines(
                        lineDatas,
                        lineNo);
                line.TaxTransaction = CreateTaxTransactionForLineTaxBasis(saleOrder, intLineIndex, true, (ISAPITaxCode)taxCode, taxBasisAmount);
            }

            if ((lineNo + 1) < saleOrder.Lines.Count)
            {
                this.ReapportionBasisTaxes(saleOrder, lineNo + 1, true, true, taxCodeMetaData);
            }

            return saleOrder;
        }

        /// <summary>
        /// A supplied tax code is swapped for the instance the tax code service returns for the
        /// same Id before use, because the local method casts it to ISAPITaxCode.
        /// </summary>
        public ISaleOrder SetTaxBasePrice(
            ISaleOrder saleOrder,
            int lineIndex,
            ITaxCode taxCode,
            decimal taxBasisAmount)
        {
            if (taxCode != null)
            {
                taxCode =
                    (ITaxCode)
                    CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(
                        taxCode.Id);
            }
            return SetTaxBasePriceLocally(saleOrder, lineIndex, taxCode, taxBasisAmount, null);
        }

        /// <summary>
        /// Foreign sales store the given amount as the foreign amount and derive the local amount
        /// rounded to 2 places; for example, 100 at a rate of 0.75 gives 133.33. Local sales store
        /// the amount as given.
        /// </summary>
        private void SetLineValues(
            ISaleOrderFinancialLine line,
            bool isForeign,
            decimal exchangeRate,
            decimal taxInclusiveAmount)
        {
            if (isForeign)
            {
                line.AmountForeign = taxInclusiveAmount;
                line.Amount.Value = RoundingUtility.Round(taxInclusiveAmount / exchangeRate, 2);
            }
            else
            {
                line.Amount.Value = taxInclusiveAmount;
            }
        }

        /// <summary>
        /// Checks the arguments, rebuilds the line data from the current voucher, and lets the tax
        /// service derive the transaction from the inclusive amount.
        /// </summary>
        private ITaxTransaction CreateTaxTransactionForLineTaxInclusive(
            IVoucher<ISaleOrderLineBase> saleOrder,
            int lineNo,
            bool isCollected,
            ISAPITaxCode taxCode,
            decimal taxInclusiveAmount)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, saleOrder, taxCode);
            var lines = CreateLineDataList(saleOrder).ToList();
            return _taxServiceLocal.CreateTaxTransactionForLineTaxInclusive(
                lines,
                lineNo,
                saleOrder.DateOccurred,
                isCollected,
                taxCode,
                taxInclusiveAmount,
                saleOrder);
        }

        /// <summary>
        /// Same shape as the tax-inclusive helper, but the tax service works from the given tax
        /// basis amount.
        /// </summary>
        private ITaxTransaction CreateTaxTransactionForLineTaxBasis(
            ISaleOrder saleOrder,
            int lineNo,
            bool isCollected,
            ISAPITaxCode taxCode,
            decimal taxBasis)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, saleOrder, taxCode);
            var lines = CreateLineDataList(saleOrder).ToList();
            return _taxServiceLocal.CreateTaxTransactionForLineTaxBasis(
                lines,
                lineNo,
                saleOrder.DateOccurred,
                isCollected,
                taxCode,
                taxBasis,
                saleOrder);
        }

        /// <summary>
        /// Lazy iterator over the voucher's financial lines. lineIndex counts every line, financial
        /// or not, so for lines [header, item, subtotal, freight] the entries carry indices 1 and
        /// 3.
        /// </summary>
        private static IEnumerable<LineData> CreateLineDataList(
            IVoucher<ISaleOrderLineBase> saleOrder)
        {
            int lineIndex = 0;
            foreach (var line in saleOrder.Lines)
            {
                var financialLine = line as ISaleOrderFinancialLine;
                if (financialLine != null)
                {
                    yield return CreateLineData(
                        financialLine,
                        lineIndex,
                        x => saleOrder.ForeignCurrencyId.HasValue
                                 ? x.AmountForeign.GetValueOrDefault()
                                 : x.Amount.Value);
                }
                lineIndex++;
            }
        }

        private static LineData CreateLineData(
            ISaleOrderFinancialLine line,
            int lineIndex,
            Func<ISaleOrderFinancialLine, decimal> getAmount)
        {
            // Only item lines carry a unit count; every other financial line is treated as one
            // unit.
            decimal unitCount = 1.0m;
            var itemLine = line as ISaleOrderItemLine;
            if (itemLine != null)
            {
                unitCount = itemLine.UnitCount;
            }

            // The basis-price flag travels with the line data, so the tax calculation can tell
            // basis-priced lines apart.
            return new LineData(
                        lineIndex,
                        line.AccountId.GetValueOrDefault(),
                        getAmount(line),
                        unitCount,
                        line.TaxTransaction,
                        false)
                   {
                        IsTaxBasisLine = ((ISAPISaleOrderFinancialLine)line).IsTaxBasePrice
                   };
        }

        /// <summary>
        /// Recomputes tax for each financial line that already has a tax transaction, from
        /// startingFromLineNumber to the end. The start index must lie between 0 and the last line
        /// index, or ArgumentException is thrown.
        /// </summary>
        private void ReapportionTaxes(
            ISaleOrder saleOrder,
            int startingFromLineNumber,
            bool isTaxExclusive,
            bool isCollected,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            if ((startingFromLineNumber + 1) > saleOrder.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }
            if (saleOrder == null)
            {
                throw new ArgumentNullException("saleOrder");
            }

            // Line data is rebuilt inside ReapportionTaxesForLine on every iteration. Each line's
            // calculation therefore sees amounts already changed on earlier lines by the
            // tax-inclusive path.
            for (int i = startingFromLineNumber; i < saleOrder.Lines.Count; i++)
            {
                if ((saleOrder.Lines[i] as ISaleOrderFinancialLine) != null)
                {
                    var saleLine = (ISaleOrderFinancialLine)saleOrder.Lines[i];
                    if (saleLine.TaxTransaction != null)
                    {
                        this.ReapportionTaxesForLine(saleOrder, saleLine, i, isTaxExclusive, isCollected, taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ReapportionTaxes, but only basis-priced lines that have a tax transaction
        /// are recomputed; every other line keeps its tax.
        /// </summary>
        private void ReapportionBasisTaxes(
            ISaleOrder saleOrder,
            int startingFromLineNumber,
            bool isTaxExclusive,
            bool isCollected,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            if ((startingFromLineNumber + 1) > saleOrder.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }
            if (saleOrder == null)
            {
                throw new ArgumentNullException("saleOrder");
            }

            for (int i = startingFromLineNumber; i < saleOrder.Lines.Count; i++)
            {
                if ((saleOrder.Lines[i] as ISaleOrderFinancialLine) != null)
                {
                    var saleLine = (ISaleOrderFinancialLine)saleOrder.Lines[i];
                    if (saleLine?.TaxTransaction != null && ((ISAPISaleOrderFinancialLine)saleLine).IsTaxBasePrice)
                    {
                        this.ReapportionTaxesForLine(saleOrder, saleLine, i, isTaxExclusive, isCollected, taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates one line's tax and copies the new component amounts into the line's
        /// existing transaction, so the line keeps the same transaction object.
        /// </summary>
        private void ReapportionTaxesForLine(
            ISaleOrder saleOrder,
            ISaleOrderFinancialLine currentSaleLine,
            int lineNumber,
            bool isTaxExclusive,
            bool isCollected,
            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            var thisLines = CreateLineDataList(saleOrder).ToList();
            var tTran = currentSaleLine.TaxTransaction;

            var lineNo =
                OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.FindDataLineInEventLines(
                    thisLines,
                    lineNumber);

            // Tax-exclusive path: the line amount stays fixed and only the tax is recomputed.
            if (isTaxExclusive)
            {
                OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.CopyComponentAmounts(
                    _taxServiceLocal.CreateTaxTransactionForLineTaxExclusive(
                        thisLines,
                        lineNo,
                        saleOrder.DateOccurred,
                        isCollected,
                        tTran.GetTaxCodeByIdFromTransaction(this.CompanyFile, taxCodeMetaData),
                        saleOrder),
                    tTran);
            }
            else
            {
                var exchangeRate = saleOrder.CurrencyExchangeRate.GetValueOrDefault(1);

                // Tax-inclusive path: the gross amount is held fixed. For example, a line of 100
                // plus 10 tax has a gross of 110; if the new tax is 11, the line amount becomes
                // 99.
                decimal originalAmount;
                if (saleOrder.IsForeignSale)
                {
                    originalAmount = currentSaleLine.AmountForeign.GetValueOrDefault() +
                                     currentSaleLine.TaxTransaction.EffectiveTaxAmountForeign;
                }
                else
                {
                    originalAmount = currentSaleLine.Amount.Value + currentSaleLine.TaxTransaction.EffectiveTaxAmount.Value;
                }

                var taxTransaction = _taxServiceLocal.CreateTaxTransactionForLineTaxInclusive(
                    thisLines,
                    lineNo,
                    saleOrder.DateOccurred,
                    isCollected,
                    tTran.GetTaxCodeByIdFromTransaction(this.CompanyFile, taxCodeMetaData),
                    originalAmount,
                    saleOrder);

                OrderVoucherService<ISaleOrder, ISaleOrderLineBase, ISAPISaleOrder>.CopyComponentAmounts(
                    taxTransaction,
                    tTran);
                // Foreign sales derive the local amount from the new foreign net, rounded to 2
                // places, in the same way as SetLineValues.
                if (saleOrder.IsForeignSale)
                {
                    currentSaleLine.AmountForeign = originalAmount - taxTransaction.EffectiveTaxAmountForeign;
                    currentSaleLine.Amount.Value = RoundingUtility.Round(
                        (currentSaleLine.AmountForeign.GetValueOrDefault() / exchangeRate),
                        2);
                }
                else
                {
                    currentSaleLine.Amount.Value = originalAmount - taxTransaction.EffectiveTaxAmount.Value;
                }
            }
        }

        #endregion

        #region Validation
        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, ISaleOrder itemToInsert)
        {
            // The base results are cast to a list so the tax-account errors below can be appended
            // to them.
            var validationResults = (IList<IValidationResult>)base.PerformInsertValidation(ds, itemToInsert);
            var taxCodeService = (ISAPITaxCodeService)this.CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);

            foreach (var line in itemToInsert.Lines)
            {
                var financialLine = line as ISaleOrderFinancialLine;

                if (financialLine != null && financialLine.TaxTransaction != null)
                {
                    // The tax code is looked up for every financial line that carries a tax
                    // transaction, using the caller's data session.
                    var taxCodeUsedForInsert = taxCodeService.GetItemById(ds, financialLine.TaxTransaction.TaxCodeId);

                    // For a compound code, each child code's accounts are verified instead of the
                    // compound code's own.
                    if (taxCodeUsedForInsert.CodeType == TaxCodeType.CompoundTax)
                    {
                        foreach (int taxcodeChildId in taxCodeUsedForInsert.Children)
                        {
                            VerifyTaxCodeAccounts(
                                validationResults,
                                ds,
                                taxCodeService,
                                taxcodeChildId,
                                itemToInsert);
                        }
                    }
                    else
                    {
                        VerifyTaxCodeAccounts(
                            validationResults,
                            ds,
                            taxCodeService,
                            financialLine.TaxTransaction.TaxCodeId,
                            itemToInsert);
                    }
                }
            }

            return validationResults;
        }

        /// <summary>
        /// Adds a TaxCodeId error when the code has no collected account, or when it has no paid
        /// account and is not an excluded or invalid-excluded type. A null account list counts as
        /// zero. For example, a code with 1 collected and 0 paid accounts fails unless it is
        /// excluded; any code with 0 collected accounts fails.
        /// </summary>
        private static void VerifyTaxCodeAccounts(
            IList<IValidationResult> validationResults,
            IDataSession ds,
            ISAPITaxCodeService taxCodeService,
            int taxCodeId,
            ISaleOrder itemToInsert)
        {

			var taxCodeType = taxCodeService.GetTaxCodeTypeByTaxCodeId(ds, taxCodeId);
			int taxCodeCollectedAccountCount = taxCodeService.GetTaxCodeCollectedAccountsByTaxCodeId(ds, taxCodeId) == null
				? 0
				: taxCodeService.GetTaxCodeCollectedAccountsByTaxCodeId(ds, taxCodeId).Count();
			int taxCodePaidAccountCount = taxCodeService.GetTaxCodePaidAccountsByTaxCodeId(ds, taxCodeId) == null
				? 0
				: taxCodeService.GetTaxCodePaidAccountsByTaxCodeId(ds, taxCodeId).Count();
			if ((taxCodeCollectedAccountCount < 1) ||
				((taxCodePaidAccountCount < 1) && (taxCodeType != TaxCodeType.ExcludedTax && taxCodeType != TaxCodeType.InvalidExcludedTax)))
			{
				validationResults.Add(
					new ValidationResult
					{
						BusinessObject = itemToInsert,
						Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TransactionCannotUseTaxCodeWithNoClaimAccount,
						Severity = VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
						PropertyName = "TaxCodeId"
					});
			}
        }

		#endregion

		/// <summary>
		/// Runs the update in its own transaction scope and data session. Complete is reached only
		/// when the update and the submit both return without throwing.
		/// </summary>
		public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
		{
			using (
				var ts = new HuxleyTransactionScope(
					CompanyFile.Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection))
			{
				using (var uow = CompanyFile.GetSummaryDataSession(false))
				{
					this.UpdateDocumentAction(uow, ids, documentActionPerformed);
					uow.SubmitChanges();
				}
				ts.Complete();
			}
		}

		/// <summary>
		/// Does not submit changes; a caller passing its own session must submit them.
		/// </summary>
		public void UpdateDocumentAction(
			IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
		{
			this.SaleOrderRepository.UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);

		}

		/// <summary>
		/// Lazily created and cached; see the field for what happens when the cast yields null.
		/// </summary>
		private ISAPIActivitySlipTransactionService SlipTransactionService
		{
			get
			{
				return this._slipTransactionService ??
					   (this._slipTransactionService =
						this.CompanyFile.Application.CreateService<IActivitySlipTransactionService>(this.CompanyFile) as ISAPIActivitySlipTransactionService);
			}
		}

		/// <summary>
		/// The standard batch insert goes through the slip-aware path with no slips, and warnings
		/// are ignored.
		/// </summary>
		public override IEnumerable<ISaleOrder> InsertItems(
			IEnumerable<ISaleOrder> items,
			out IEnumerable<IValidationResult> validationResults)
		{
			return this.InsertItemsWithActivitySlipTransactions(items, null, out validationResults);
		}

		public IEnumerable<ISaleOrder> InsertItemsWithActivitySlipTransactions(
			IEnumerable<ISaleOrder> items,
			IEnumerable<IActivitySlipTransaction> slipTransactions,
			out IEnumerable<IValidationResult> validationResults)
		{
			return this.InsertItems(items, slipTransactions, out validationResults, true);
		}

		/// <summary>
		/// Overload that discards the validation results; the caller sees only which orders were
		/// inserted.
		/// </summary>
		public IEnumerable<ISaleOrder> InsertItemsWithActivitySlipTransactions(
			IEnumerable<ISaleOrder> items,
			IEnumerable<IActivitySlipTransaction> slipTransactions)
		{
			IEnumerable<IValidationResult> validationResults;
			return this.InsertItems(items, slipTransactions, out validationResults, true);
		}

		/// <summary>
		/// Authorizes once for the whole batch. The slips are copied to a list so they can be
		/// paired with orders by position, and the scope is completed only after every insert has
		/// run.
		/// </summary>
		private IEnumerable<ISaleOrder> InsertItems(
			IEnumerable<ISaleOrder> items,
			IEnumerable<IActivitySlipTransaction> slipTransactions,
			out IEnumerable<IValidationResult> validationResults,
			bool ignoreWarnings)
		{
			Authorize();
			IList<ISaleOrder> insertedItems = new List<ISaleOrder>();
			using (var ts = new HuxleyTransactionScope(this.CompanyFile.Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection))
			{
				this.PerformInsertItems(items, slipTransactions != null ? slipTransactions.ToList() : null, insertedItems, out validationResults, ignoreWarnings);
				ts.Complete();

				return insertedItems;
			}
		}

		/// <summary>
		/// The i-th order is paired with the i-th slip. For example, with 3 orders and 2 slips,
		/// orders 0 and 1 get slips and order 2 gets none; extra slips are never inserted.
		/// </summary>
		private void PerformInsertItems(
			IEnumerable<ISaleOrder> items,
			List<IActivitySlipTransaction> slipTransactions,
			IList<ISaleOrder> insertedItems,
			out IEnumerable<IValidationResult> validationResults,
			bool ignoreWarnings)
		{
			var validations = new List<IValidationResult>();
			validationResults = validations;
			using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(false))
			{
				int i = 0;
				foreach (ISaleOrder item in items)
				{
					if (slipTransactions != null && slipTransactions.Count > i)
					{
						// The slip is submitted before its order is inserted, so its Id is
						// available for the order's ActivitySlipTransactionId.
						var savedSlipTransaction = this.SlipTransactionService.InsertItem(uow, slipTransactions.ElementAt(i), true);
						uow.SubmitChanges();
						item.ActivitySlipTransactionId = savedSlipTransaction.Id;
					}
					// The counter advances for every order, so the pairing stays positional
					// whether or not an earlier order was inserted.
					i++;
					IEnumerable<IValidationResult> valResults;
					ISaleOrder insertedItem = this.InsertItem(uow, item, true, out valResults, ignoreWarnings, true);
					// Validation results from every order are gathered into one list. An order
					// whose insert returns null is left out of the inserted items.
					if (valResults != null)
					{
						validations.AddRange(valResults);
					}
					if (insertedItem != null)
					{
						insertedItems.Add(insertedItem);
					}
				}
				// One final submit covers all the orders inserted in this session.
				uow.SubmitChanges();
			}
		}

		#region ISAPISaleOrderService Members


		/// <summary>
		/// The projection is materialized with ToList while the session is still open, so callers
		/// can enumerate it after the session is disposed.
		/// </summary>
		public IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(int saleOrderId)
		{
			using (var uow = this.CompanyFile.GetSummaryDataSession())
			{
				return ((ISaleOrderRepository)this.Repository).GetSaleOrderLines(uow, saleOrderId).ToList();
			}
		}

		#endregion
	}
}
