/*
 * Records sale events together with their time-billing activity data, and checks stock levels when
 * a sale's item lines change. A batch insert runs inside a transaction scope. For each sale it may
 * first insert an activity slip transaction and an activity transaction and store their IDs on the
 * sale. It then inserts the sale, collects validation results throughout, and moves payments
 * against the inserted sales after a first submit. When warnings are not ignored and any error
 * result appears, Complete is not called and an empty list is returned; the remaining members are
 * repository lookups, tax-code forwarding and an exchange-difference helper.
 */
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Entities.TimeBilling;
    using VALNEVIK.Huxley.API.Enum;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.API.Services.TimeBilling;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.Interfaces.Services.Response;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
    using VALNEVIK.Huxley.ValidationFramework;
    using ValidationResult = VALNEVIK.Huxley.ValidationFramework.ValidationResult;

    #endregion

    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>, ISAPISaleEventService, IIntSaleEventService
    {
        #region Private static Properties

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Private

        /// <summary>
        /// Builds an unsaved activity transaction dated at the sale's DateOccurred, with one line
        /// per time-billing line that has an ActivityId; lines without one are skipped. The foreach
        /// casts each line to the concrete SaleEventTimeBillingLine, and UnitCount and Amount are
        /// read with .Value, so any line carrying an ActivityId must have both set.
        /// </summary>
        private IActivityTransaction GetActivityTransaction(ISaleEvent saleEvent)
        {
            IActivityTransaction activityTransaction = ActivityTransactionService.GetNewItem();
            activityTransaction.ActivityTransactionDate = saleEvent.DateOccurred;

            foreach (SaleEventTimeBillingLine line in saleEvent.Lines.OfType<ISaleEventTimeBillingLine>())
            {
                if (line.ActivityId.HasValue)
                {
                    activityTransaction.Lines.Add(
                        ActivityTransactionService.GetNewLine(
                            line.ActivityId.Value,
                            line.UnitCount.Value,
                            line.Amount.Value,
                            line.CostOfSales));
                }
            }

            return activityTransaction;
        }

        /// <summary>
        /// Returns the ID of the saved slip transaction, or 0 when validation found an error and
        /// nothing was submitted. validationResults starts empty so the out value is always
        /// assigned, even on the reversal and ignore-warnings paths that gather no results.
        /// </summary>
        private int InsertSlipTransaction(
            IDataContext dataContext,
            IActivitySlipTransaction activitySlipTransaction,
            ISaleEvent saleEvent,
            out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings)
        {
            validationResults = Enumerable.Empty<IValidationResult>();

            IActivitySlipTransaction savedSlipTransaction;
            // A reversal inserts a reversal slip built from the supplied one, and validation
            // results are never collected here, whatever ignoreWarnings says.
            if (saleEvent.IsReversal)
            {
                IActivitySlipTransaction slipTransaction = this.GetReversalSlipTransaction(activitySlipTransaction, saleEvent);
                savedSlipTransaction = this.ActivitySlipTransactionService.InsertItem(dataContext, slipTransaction, true);
            }
            else
            {
                if (ignoreWarnings)
                {
                    savedSlipTransaction = this.ActivitySlipTransactionService.InsertItem(dataContext, activitySlipTransaction, true);
                }
                else
                {
                    savedSlipTransaction = this.ActivitySlipTransactionService.InsertItem(dataContext, activitySlipTransaction, true, out validationResults);
                    // Only Error severity stops the insert; warnings are passed back through
                    // validationResults and the slip is still submitted.
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                    {
                        return 0;
                    }
                }
            }

            // The submit makes the new ID available before it is written onto the sale by the
            // caller.
            dataContext.SubmitChanges();
            return savedSlipTransaction.Id;
        }

        /// <summary>
        /// Builds the activity transaction from the sale's time-billing lines, records history
        /// against the sale's existing ActivityTransactionId, then inserts and submits. Unlike the
        /// slip insert, it does not stop on error results: it always submits and returns the new
        /// ID, and the caller decides what to do with the errors.
        /// </summary>
        private int InsertActivityTransaction(
            IDataContext dataContext,
            ISaleEvent saleEvent,
            out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings)
        {
            IActivityTransaction activityTransaction = this.GetActivityTransaction(saleEvent);

            int saleEventId = 0;
            // With no existing activity transaction the history update receives 0, for example on
            // a sale being inserted for the first time.
            if (saleEvent.ActivityTransactionId.HasValue)
            {
                saleEventId = saleEvent.ActivityTransactionId.Value;
            }

            this.ActivityTransactionService.UpdateHistory(dataContext, activityTransaction, saleEventId, saleEvent.IsReversal);

            IActivityTransaction savedActivityTransaction;
            if (ignoreWarnings)
            {
                validationResults = Enumerable.Empty<IValidationResult>();
                savedActivityTransaction = this.ActivityTransactionService.InsertItem(dataContext, activityTransaction, true);
            }
            else
            {
                savedActivityTransaction = this.ActivityTransactionService.InsertItem(dataContext, activityTransaction, true, out validationResults);
            }

            dataContext.SubmitChanges();
            return savedActivityTransaction.Id;
        }

        /// <summary>
        /// Create a new activity transaction and activity slip transaction, and link them to the supplied items.
        /// As a result, the supplied items may be updated with new IDs.
        /// </summary>
        public IEnumerable<ISaleEvent> InsertItemsWithActivitySlipTransactions(
            IEnumerable<ISaleEvent> items,
            IEnumerable<IActivitySlipTransaction> slipTransactions)
        {
            // Ignores warnings: every sale is inserted and the validation results are discarded.
            return this.InsertItemsWithActivitySlipTransactions(items, slipTransactions, out _, true);
        }

        /// <summary>
        /// Create a new activity transaction and activity slip transaction, and link them to the supplied items.
        /// As a result, the supplied items may be updated with new IDs.
        /// </summary>
        public IEnumerable<ISaleEvent> InsertItemsWithActivitySlipTransactions(
            IEnumerable<ISaleEvent> items,
            IEnumerable<IActivitySlipTransaction> slipTransactions,
            out IEnumerable<IValidationResult> validationResults)
        {
            // Collects validation results and returns an empty list if any of them is an error.
            return this.InsertItemsWithActivitySlipTransactions(items, slipTransactions, out validationResults, false);
        }

        public IEnumerable<ISaleEvent> InsertItemsWithActivitySlipTransactions(
            IEnumerable<ISaleEvent> items,
            IEnumerable<IActivitySlipTransaction> slipTransactions, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Authorization runs before the transaction scope is opened, so an unauthorized call
            // does no database work.
            this.Authorize();
            var insertedItems = new List<ISaleEvent>();
            using (var tscope = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
            {
                this.PerformInsertItems(items, slipTransactions, out validationResults,
                    insertedItems, ignoreWarnings);
                if (!ignoreWarnings)
                {
                    // On any error result the method returns from inside the using block without
                    // calling Complete, and the caller gets no inserted items even if some inserts
                    // ran.
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                    {
                        return Enumerable.Empty<ISaleEvent>();
                    }
                }

                tscope.Complete();
            }

            // OnLoaded is raised only after the scope has been disposed. The cast requires every
            // inserted item to be the concrete SaleEvent type.
            foreach (var saleEvent in insertedItems)
            {
                ((SaleEvent)saleEvent).InvokeOnLoaded();
            }

            return insertedItems;
        }

        /// <summary>
        /// Pairs slip transactions with sales by position: the nth slip belongs to the nth sale,
        /// because timeBillIndex advances once per sale. For example, with three sales and two
        /// slips, the third sale has no slip, and because slipTransactions is not null the
        /// time-billing branch is skipped too, so it is only inserted. When slipTransactions is
        /// null, sales with time-billing lines get an activity transaction, plus a reversal slip
        /// when they are reversals that already carry a slip ID.
        /// </summary>
        private void PerformInsertItems(
            IEnumerable<ISaleEvent> saleEventItems, IEnumerable<IActivitySlipTransaction> slipTransactions, out IEnumerable<IValidationResult> validationResults, List<ISaleEvent> insertedItems, bool ignoreWarnings)
        {
            List<IValidationResult> vResults = null;
            // vResults and the out parameter refer to the same list, so every AddRange below is
            // visible to the caller.
            validationResults = vResults = new List<IValidationResult>();
            using (IUnitOfWork dataContext = this.CompanyFile.GetSummaryDataSession(false))
            {
                int timeBillIndex = 0;
                foreach (ISaleEvent saleEvent in saleEventItems)
                {
                    IEnumerable<IValidationResult> vr;
                    if (slipTransactions != null && slipTransactions.Count() > timeBillIndex)
                    {
                        // A slip that is not new causes no slip or activity insert; the sale keeps
                        // whatever IDs it already had.
                        if (slipTransactions.ElementAt(timeBillIndex).IsNew)
                        {
                            // The slip ID is set before the activity transaction is built. If
                            // validation blocked the slip, 0 is stored here and the errors are
                            // reported through vResults.
                            saleEvent.ActivitySlipTransactionId = this.InsertSlipTransaction(dataContext,
                                slipTransactions.ElementAt(timeBillIndex),
                                saleEvent,
                                out vr,
                                ignoreWarnings);
                            if (vr != null)
                            {
                                vResults.AddRange(vr);
                            }

                            saleEvent.ActivityTransactionId = this.InsertActivityTransaction(dataContext,
                                saleEvent,
                                out vr,
                                ignoreWarnings);
                            if (vr != null)
                            {
                                vResults.AddRange(vr);
                            }
                        }
                    }
                    else if (slipTransactions == null && saleEvent.Lines.OfType<ISaleEventTimeBillingLine>().Any())
                    {
                        // For a reversal the original slip is loaded by the sale's current slip
                        // ID, and InsertSlipTransaction turns it into a reversal slip. The sale's
                        // slip ID is then replaced with the new slip's ID.
                        if (saleEvent.ActivitySlipTransactionId.HasValue && saleEvent.IsReversal)
                        {
                            IActivitySlipTransaction slipTransaction =
                                this.ActivitySlipTransactionService.GetItemById(dataContext,
                                    saleEvent.ActivitySlipTransactionId.Value);
                            saleEvent.ActivitySlipTransactionId = this.InsertSlipTransaction(dataContext,
                                slipTransaction,
                                saleEvent,
                                out vr,
                                ignoreWarnings);
                            if (vr != null)
                            {
                                vResults.AddRange(vr);
                            }

                            saleEvent.ActivityTransactionId = this.InsertActivityTransaction(dataContext,
                                saleEvent,
                                out vr,
                                ignoreWarnings);
                            if (vr != null)
                            {
                                vResults.AddRange(vr);
                            }
                        }
                        else
                        {
                            // A non-reversal sale, or a reversal without a slip ID, gets only an
                            // activity transaction.
                            saleEvent.ActivityTransactionId = this.InsertActivityTransaction(dataContext,
                                saleEvent,
                                out vr,
                                ignoreWarnings);
                            if (vr != null)
                            {
                                vResults.AddRange(vr);
                            }
                        }
                    }

                    // The index advances for every sale, including those whose slip was not new or
                    // that had no slip, which keeps the positional pairing intact.
                    timeBillIndex++;

                    // A null result is dropped, so insertedItems may hold fewer sales than were
                    // supplied; its validation results are still kept.
                    ISaleEvent insertedItem = this.InsertItem(dataContext, saleEvent, true, out vr, ignoreWarnings, true);
                    if (vr != null)
                    {
                        vResults.AddRange(vr);
                    }

                    if (insertedItem != null)
                    {
                        insertedItems.Add(insertedItem);
                    }
                }

                // The inserted sales are submitted first; payments are then moved against each of
                // them and submitted in a second step.
                dataContext.SubmitChanges();

                foreach (ISaleEvent saleEvent in insertedItems)
                {
                    this.MovePaymentsAgainstSale(saleEvent, dataContext);
                }

                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Carries the outcome of processing a sale: saved IDs, the card and UID, and validation
        /// results. ValidationResults defaults to an empty sequence rather than null, so callers
        /// can enumerate it without a null check.
        /// </summary>
        public class SaleEventProcessReturn
        {
            public SaleEventProcessReturn()
            {
                this.ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public int SavedSaleId { get; set; }

            public int? SavedCardId { get; set; }

            public string SavedEventId { get; set; }

            public Guid? SavedUid { get; set; }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

        /// <summary>
        /// Opens its own summary session and asks the sale repository whether any sale exists for
        /// the given customer card.
        /// </summary>
        public bool HasReferencedCard(int cardId)
        {
            using (IUnitOfWork dataContext = this.CompanyFile.GetSummaryDataSession(true))
            {
                return this.HasReferencedCard(dataContext, cardId);
            }
        }

        public IEnumerable<ISaleEvent> GetSaleEventsByInvoiceNo(string invoiceNo)
        {
            using (IUnitOfWork dataContext = this.CompanyFile.GetSummaryDataSession(true))
            {
                // The query runs against a session that is disposed when the method returns.
                return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.ISaleEventRepository)this.Repository).GetSaleEventsByInvoiceNo(dataContext, invoiceNo);
            }
        }

        public IEnumerable<ISaleEvent> GetSaleEventsByReferenceForCard(string cardReference)
        {
            using (IUnitOfWork dataContext = this.CompanyFile.GetSummaryDataSession(true))
            {
                return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.ISaleEventRepository)this.Repository).GetSaleEventsByReferenceForCard(dataContext, cardReference);
            }
        }

        /// <summary>
        /// The data session is cast to IUnitOfWork, so the caller must pass a session of that type.
        /// </summary>
        private bool HasReferencedCard(IDataSession ds, int cardId)
        {
            return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.ISaleEventRepository)this.Repository).IsSalesExistsByCustomer((IUnitOfWork)ds, cardId);
        }

        /// <summary>
        /// Returns stock-level validation results for a sale's item lines; no lines gives an empty
        /// list. Lines with no item or a zero unit count are ignored, and the rest are grouped by
        /// item and location with their unit counts summed. Each group is checked only for
        /// inventoried items. The new quantity is the current on-hand quantity from purchases and
        /// adjustments plus the group's unit count. For example, 5 on hand and a count of -8 gives
        /// -3.
        /// </summary>
        private IList<IValidationResult> ValidateItemChange(IDataSession ds, IEnumerable<ISaleEventItemLine> eventItemLines, ISaleEvent saleEvent)
        {
            IList<IValidationResult> results = new List<IValidationResult>();
            if (eventItemLines.Any())
            {
                // The negative-inventory preference is read once and decides which set of checks
                // runs for every group.
                bool allowNegativeInventory = ((IIntCompanyPreferences)this.CompanyPreferencesService.GetPreferences()).AllowNegativeInventory;

                var groupByItemLocation =
                    eventItemLines.Where(
                            l => l.ItemId != null && l.UnitCount != 0)
                        .GroupBy(g =>
                                new { g.ItemId, g.LocationId },
                            (newKey, lines) => new { Key = newKey, TotalCount = lines.Sum(l => l.UnitCount), TotalAmount = lines.Sum(l => l.Amount.Value) });

                ISAPIInventoryPoolService poolService = (ISAPIInventoryPoolService)((ICompanyFile)this.CompanyFile).Application.CreateService<IInventoryPoolService>(this.CompanyFile);
                ISAPIInventoryTransactionService transactionService = (ISAPIInventoryTransactionService)((ICompanyFile)this.CompanyFile).Application.CreateService<IInventoryTransactionService>(this.CompanyFile);

                var locationRepository = (VALNEVIK.Huxley.BusinessLayer.API.Repositories.ILocationRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();
                var itemRepository = (VALNEVIK.Huxley.BusinessLayer.API.Repositories.IItemRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                // The sale's own inventory transactions supply the unit value used below, so they
                // must already exist for each inventoried item being checked.
                IEnumerable<IInventoryTransaction> inventoryTransactions =
                    transactionService.GetTransactionsByEventId(saleEvent.Id);
                // More than one location in the company file selects the location-specific
                // validation codes.
                bool saleHasMultipleStockLocations = locationRepository.ItemCount((IUnitOfWork)ds) > 1;

                var invalidResults = new List<IInventoryValidationResult>();
                // All negative-quantity failures share one error result, created for the first
                // failing group only.
                ValidationResult itemResult = null;

                foreach (var itemLocationCount in groupByItemLocation)
                {
                    var item = itemRepository.GetItemById((IUnitOfWork)ds, itemLocationCount.Key.ItemId.Value) as ISAPIItem;
                    if (item != null && item.IsInventoried)
                    {
                        object[] itemParameter = { item.ItemNumber };

                        //Balance on-hand
                        var basicOnHand = poolService.GetQuantityOnHandForPurchasesAndAdjustments(item.Id);
                        var onHandBalance = basicOnHand + (double)itemLocationCount.TotalCount;
                        var totalInventoryValue = poolService.GetCurrentValueOnHandForPurchasesAndAdjustments(item.Id);
                        // First throws if the sale has no inventory transaction for this item. New
                        // value = current value + unit amount × count; for example 50 + 10 × -8 =
                        // -30.
                        var itemUnitValue = inventoryTransactions.First(i => i.ItemId == item.Id).UnitAmount;
                        var totalLineInventoryValue = (totalInventoryValue + itemUnitValue * itemLocationCount.TotalCount);
                        if (allowNegativeInventory)
                        {
                            // With negative inventory allowed, a negative quantity is an error
                            // only when this sale lowers it. For example, -2 on hand with a count
                            // of +1 gives -1, which is above -2, so no error.
                            if (onHandBalance < 0 && onHandBalance < basicOnHand)
                            {
                                if (itemResult == null)
                                {
                                    itemResult = new ValidationResult
                                    {
                                        BusinessObject = saleEvent,
                                        Code = saleHasMultipleStockLocations ? ValidationCodes.InventoryQuantityGoesNegativeAtLocation : ValidationCodes.InventoryQuantityGoesNegative,
                                        Severity = Severity.Error,
                                        Parameters = new object[] { invalidResults },
                                    };
                                    results.Add(itemResult);
                                }

                                var invalid = new InventoryValidationResult
                                {
                                    ItemId = itemLocationCount.Key.ItemId.Value,
                                    LocationId = itemLocationCount.Key.LocationId.Value
                                };

                                invalidResults.Add(invalid);
                            }

                            // These two checks flag a value whose sign disagrees with the
                            // quantity. They set no Severity, so they keep the result type's
                            // default.
                            if ((onHandBalance > 0) && (totalLineInventoryValue < 0))
                            {
                                results.Add(new ValidationResult
                                {
                                    BusinessObject = saleEvent,
                                    Code = ValidationCodes.NegativeInventoryValue
                                });
                            }

                            if ((onHandBalance < 0) && (totalLineInventoryValue > 0))
                            {
                                results.Add(new ValidationResult
                                {
                                    BusinessObject = saleEvent,
                                    Code = ValidationCodes.InventoryValueShouldBeNegative
                                });
                            }
                        }
                        else
                        {
                            // With negative inventory disallowed, any negative resulting quantity
                            // is reported with the item number.
                            if (onHandBalance < 0)
                            {
                                results.Add(new ValidationResult
                                {
                                    BusinessObject = saleEvent,
                                    Parameters = itemParameter,
                                    Code = saleHasMultipleStockLocations ? ValidationCodes.InventoryQuantityGoesNegativeMultipleLocations : ValidationCodes.InventoryQuantityGoesNegativeSingleLocation,
                                });
                            }

                            // A negative value is reported only when the item already had a
                            // nonzero value and the quantity does not end at zero.
                            if ((onHandBalance != 0) && (totalLineInventoryValue < 0) && (totalInventoryValue != 0))
                            {
                                results.Add(new ValidationResult
                                {
                                    BusinessObject = saleEvent,
                                    Code = ValidationCodes.NegativeAmount,
                                    Parameters = itemParameter
                                });
                            }
                        }
                        // Runs whatever the preference: a quantity that ends at zero while a value
                        // would remain is flagged. For example, 4 on hand and a count of -4 gives
                        // 0; a value of 40 + 12 × -4 = -8 is flagged when the current value is
                        // nonzero.
                        if ((onHandBalance == 0) && (totalLineInventoryValue != 0) && (totalInventoryValue != 0))
                        {
                            results.Add(new ValidationResult
                            {
                                BusinessObject = saleEvent,
                                Code = ValidationCodes.NonZeroAmount,
                                Parameters = itemParameter
                            });
                        }
                    }
                }
            }
            return results;
        }

        public IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(int saleEventId)
        {
            using (IUnitOfWork dataContext = this.CompanyFile.GetSummaryDataSession(true))
            {
                // ToList reads the lines while the session is still open, before it is disposed.
                return ((VALNEVIK.Huxley.BusinessLayer.API.Repositories.ISaleEventRepository)this.Repository).GetSaleEventLines(dataContext, saleEventId).ToList();
            }
        }

        /// <summary>
        /// Set a tax code locally without updating amounts.
        /// </summary>
        /// <param name="saleEvent">
        /// The sale event to process
        /// </param>
        /// <param name="lineIndex">
        /// The index of the line to update
        /// </param>
        /// <param name="taxCode">
        /// The new tax code
        /// </param>
        /// <param name="taxCodeMetaData">
        /// Meta data for obtaining the rate of a taxcode that only has an ID.
        /// </param>
        /// <param name="reapportionTaxes">
        /// Whether or not we want to reapportion necessary taxes. This is temparory until we do the server wide change.
        /// </param>
        /// <returns>
        /// The sale event with the new tax code set and amounts calculated.
        /// </returns>
        public ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return this.SetTaxLocallyWithReapportion(saleEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Set a tax code locally without updating amounts.
        /// </summary>
        /// <param name="saleEvent">
        /// The sale event to process
        /// </param>
        /// <param name="lineIndex">
        /// The index of the line to update
        /// </param>
        /// <param name="taxCode">
        /// The new tax code
        /// </param>
        /// <param name="taxInclusiveAmount">
        /// The tax inclusive amount of the line.
        /// </param>
        /// <param name="taxCodeMetaData">
        /// Meta data for obtaining the rate of a taxcode that only has an ID.
        /// </param>
        /// <param name="reapportionTaxes">
        /// Whether or not we want to reapportion necessary taxes. This is temparory until we do the server wide change.
        /// </param>
        /// <returns>
        /// The sale event with the new tax code set and amounts calculated.
        /// </returns>
        public ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            // Both overloads only forward to SetTaxLocallyWithReapportion; this one also passes
            // the tax-inclusive line amount.
            return this.SetTaxLocallyWithReapportion(saleEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Converts the amount at each rate, rounds each result to two places, and subtracts the
        /// original-rate figure from the payment-rate figure. For example, 100 at 1.25 gives 80.00
        /// and at 1.6 gives 62.50, a difference of 17.50. A zero rate throws DivideByZeroException.
        /// </summary>
        internal static decimal CalculateExchangeDifference(decimal amount, decimal paymentRate, decimal originalExRate)
        {
            return RoundingUtility.Round(amount / paymentRate, 2) - RoundingUtility.Round(amount / originalExRate, 2);
        }
        #endregion
    }
}
