/*
 * Turns purchase events into inventory transactions and cost-of-goods-sold journal lines when a
 * purchase is inserted, updated, deleted or reversed, acting as the purchase-specific part of a
 * generic inventory lifecycle visitor. On insert, a writable session first reverses any
 * receive-item event tied to the source purchase order. It then builds one purchase transaction
 * for each line of an inventoried item, offsets earlier negative-stock sales, and adds CoGS
 * journal lines. On update, the event's existing transactions are reversed and its system CoGS
 * adjustments copied before the same rebuild. Writable sessions also record each item's last
 * purchase price, and item register history is adjusted by adding or subtracting line units,
 * amounts and system CoGS adjustments.
 */
using System.Collections.Generic;
using System.Linq;
using DAL = VALNEVIK.Huxley.DataAccessLayer;

using BLEntities = VALNEVIK.Huxley.BusinessLayer.Entities;

using API = VALNEVIK.Huxley.API;
using APIEntities = VALNEVIK.Huxley.API.Entities;
using APIEntitesLines = VALNEVIK.Huxley.API.Entities.Lines;
using APIAttributes = VALNEVIK.Huxley.API.Attributes;
using APIConfigurations = VALNEVIK.Huxley.API.Configuration;
using APICore = VALNEVIK.Huxley.API.Core;
using APIServices = VALNEVIK.Huxley.API.Services;
using APIOrderQuoteServices = VALNEVIK.Huxley.API.Services.OrderQuote;
using APIEntityServices = VALNEVIK.Huxley.API.Services.Entities;
using APIReportingServices = VALNEVIK.Huxley.API.Services.Reporting;

using Services = VALNEVIK.Huxley.Services;
using API_Services = VALNEVIK.Huxley.Services.API;
using ServiceEntities = VALNEVIK.Huxley.Services.API.Entities;
using ServiceEvents = VALNEVIK.Huxley.Services.API.Events;
using ServiceOrderQuotes = VALNEVIK.Huxley.Services.API.OrderQuotes;
using ServiceEntityServices = VALNEVIK.Huxley.Services.API.EntityServices;
using ServiceCore = VALNEVIK.Huxley.Services.API.Core;

using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Core;
using BLEntityServices = VALNEVIK.Huxley.BusinessLayer.EntityServices;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The three type arguments bind the base visitor to the API purchase event, its service-layer
    /// counterpart and the purchase item line type that every override below works with.
    /// </summary>
    public class InventoryPurchaseEventLifeCycleVisitor :
        VALNEVIK.Huxley.Services.Accounting.Core.InventoryEventLifeCycleVisitor<
            VALNEVIK.Huxley.API.Entities.IPurchaseEvent,
            VALNEVIK.Huxley.Services.API.Events.ISAPIPurchaseEvent,
            VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine>
    {
        /// <summary>
        /// Only forwards the company file to the base class.
        /// </summary>
        public InventoryPurchaseEventLifeCycleVisitor(VALNEVIK.Huxley.API.Core.ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Purchases always report that history lines need updating, so the base visitor can rely
        /// on the two EditHistory overrides below.
        /// </summary>
        protected override bool IsHistoryLineUpdateRequired
        {
            get { return true; }
        }

        /// <summary>
        /// The event must implement IBaseInventoryBasedEvent and carry an
        /// InventoryReversalBusinessEventId, otherwise the cast or the .Value read throws before
        /// any reversal happens.
        /// </summary>
        protected override IEnumerable<ServiceEntities.ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(
                                                                                    APICore.IDataSession ds,
                                                                                    VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
                                                                                    IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            // Reverse the invetory for the event that is going to be edited
            var invTrans = InventoryTransactionService.ReverseBusinessEventForReversal(ds,
                                                                                       accountingEvent,
                                                                                       ((BusinessLayer.API.IBaseInventoryBasedEvent)accountingEvent).InventoryReversalBusinessEventId.Value);

            // The CoGS lines for the reversed transactions are appended to the caller's journal
            // list, so the caller sees them alongside the returned transactions.
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, invTrans, false);

            return invTrans;
        }



        protected override IEnumerable<ServiceEntities.ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(
                                                                                    APICore.IDataSession ds,
                                                                                    VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
                                                                                    IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            // The session must be an IUnitOfWork for this cast to succeed; its ReadOnly flag
            // decides whether side effects on other records are allowed.
            bool readOnly = ((BusinessLayer.Core.IUnitOfWork)ds).ReadOnly;
            if (readOnly == false)
            {
                // The linked receival is reversed before the new transactions are built, and only
                // in a writable session; a read-only pass just computes this purchase's own
                // transactions.
                ReverseReceiveItemEvent(ds, accountingEvent);
            }

            // An empty seed list lets the helper extend the result with Concat without a null
            // check.
            IEnumerable<ServiceEntities.ISAPIInventoryTransaction> invTrans = new List<ServiceEntities.ISAPIInventoryTransaction>();

            // Insert the inventory transaction
            invTrans = CreateInventoryTransactionAndJournalsForEvent(ds, invTrans, accountingEvent, journalTransactions);

            if (readOnly == false)
            {
                // Last purchase prices are stored only when the session can be written.
                UpdateLastPurchasedPriceForItems(ds, accountingEvent);
            }

            return invTrans;
        }

        protected override IEnumerable<ServiceEntities.ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(
                                                                                    APICore.IDataSession ds,
                                                                                    VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
                                                                                    IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            // Unlike insert, update does not touch the linked receive-item event; readOnly only
            // gates the price update here.
            bool readOnly = ((BusinessLayer.Core.IUnitOfWork)ds).ReadOnly;

            // Reverse the invetory for the event that is going to be edited
            var invTrans = InventoryTransactionService.ReverseBusinessEventForUpdate(ds, ((BusinessLayer.API.IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);
            // The event's existing system CoGS adjustments are copied and joined to the reversal
            // set, so they appear in the result and in the CoGS journal lines built next.
            invTrans = invTrans.Concat(InventoryTransactionService.CopySystemCogsAdjustment(ds, accountingEvent));
            // Insert the inventory transaction
            invTrans = CreateInventoryTransactionAndJournalsForEvent(ds, invTrans, accountingEvent, journalTransactions);

            if (readOnly == false)
            {
                UpdateLastPurchasedPriceForItems(ds, accountingEvent);
            }

            return invTrans;
        }

        /// <summary>
        /// Sends at most one price per item, taken from the item's last line with a positive unit
        /// count, choosing between the inclusive price and a recalculated or entered exclusive
        /// price.
        /// </summary>
        private void UpdateLastPurchasedPriceForItems(APICore.IDataSession ds, APIEntities.IPurchaseEvent accountingEvent)
        {
            // Prompt pay counts as enabled in every compliance region except NewZealand.
            bool isPromptPayEnabled = AppCompanyFile.ProductProfile.ComplianceRegion != APIConfigurations.ComplianceRegion.NewZealand;
            foreach (var lnItm in GetLastEnteredLineForItems(((BusinessLayer.API.IInventoryBasedEvent)accountingEvent).InventoryEventLines.Cast<APIEntitesLines.IPurchaseEventItemLine>()))
            {
                // A line without an item gets no price update; a null item id can come back from
                // GetLastEnteredLineForItems.
                if (lnItm.ItemId.HasValue)
                {
                    // If the prompt pay setting is on then we want to use the inclusive unit amount as this now represents
                    // the most up to date value, as users are entering the inclusive value now.
                    if (isPromptPayEnabled && lnItm.UnitAmountInclusive.HasValue)
                    {
                        // With prompt pay on, a stored inclusive unit amount takes precedence over
                        // every other source.
                        ItemService.UpdateLastPriceForPurchasedItem(ds, lnItm.ItemId.Value, lnItm.UnitAmountInclusive.Value);
                    }
                    else
                    {
                        // The entered unit amount is the default and must have a value, or .Value
                        // throws.
                        decimal unitAmount = lnItm.UnitAmount.Value;

                        // This code is to ensure that Unit Amount is correct where it has been calculated via UI Functions.
                        // When importing or using the API will pass an explicit value for Unit Amount.
                        // We calculate using Amount / Inventory Units as UnitAmount is rounded to a lower precision so 
                        // the Unit Prices need to be recalculated to get the correct unit amount price.
                        // When PrompPay is enabled we dont do this as this is effective only for TaxExclusive pricing.
                        // And we are already using UnitAmountInclusive above.
                        if (isPromptPayEnabled && lnItm.UnitCount != 0 && lnItm.PercentDiscount != 100)
                        {
                            // Tax is the line's effective tax amount, or zero when the line has no
                            // tax transaction.
                            var tax = lnItm.TaxTransaction == null ? 0 : lnItm.TaxTransaction.EffectiveTaxAmount.Value;
                            // This branch runs only when prompt pay is on but no inclusive amount
                            // is stored; e.g. Amount 90, tax 9, UnitCount 3 and no discount give
                            // 99 / 3 / 1 = 33. The guard excludes a 100 percent discount, which
                            // would make the divisor zero.
                            unitAmount = ((lnItm.Amount.Value + tax) / lnItm.UnitCount / (1 - lnItm.PercentDiscount/100));
                        }

                        ItemService.UpdateLastPriceForPurchasedItem(ds, lnItm.ItemId.Value, unitAmount);
                    }

                }
            }
        }

        /// <summary>
        /// Returns the last line for each distinct item id among lines with a positive unit count,
        /// in order of each id's first appearance; e.g. lines (item 5, 2), (item 7, 1), (item 5, 4)
        /// give the third line, then the second.
        /// </summary>
        protected static IEnumerable<APIEntitesLines.IPurchaseEventItemLine> GetLastEnteredLineForItems(
            IEnumerable<APIEntitesLines.IPurchaseEventItemLine> eventLines)
        {
            // Lines with a zero or negative unit count are never returned, so returns and empty
            // lines never set a price.
            List<APIEntitesLines.IPurchaseEventItemLine> lastEnteredItemLines = new List<APIEntitesLines.IPurchaseEventItemLine>();
            // unique item ids from event lines.
            foreach (int? itemId in
                     eventLines.Where(e => e.UnitCount > 0).Select(e => e.ItemId).Distinct())
            {
                // The lambda below captures this local, so each query compares against the current
                // id.
                int? id = itemId;
                // Last cannot fail here, because every id came from a line matching the same
                // filter; null ids match each other under lifted equality.
                lastEnteredItemLines.Add(eventLines.Last(e => e.ItemId == id && e.UnitCount > 0));
            }

            return lastEnteredItemLines;
        }

        /// <summary>
        /// Delete only reverses the event's transactions by inventory date and id, and adds no
        /// journal lines of its own.
        /// </summary>
        protected override IEnumerable<ServiceEntities.ISAPIInventoryTransaction> DeleteInventoryTransactionsForEvent(
                                                                                    APICore.IDataSession ds,
                                                                                    VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
                                                                                    IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            return InventoryTransactionService.ReverseBusinessEventForDelete(ds, ((BusinessLayer.API.IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);
        }

        /// <summary>
        /// Extends the given transaction sequence with one purchase transaction per inventoried
        /// item line, then negative-sale offsets, and writes CoGS journal lines for the whole
        /// combined sequence.
        /// </summary>
        private IEnumerable<ServiceEntities.ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(APICore.IDataSession ds,
                                                                                      IEnumerable<ServiceEntities.ISAPIInventoryTransaction> transactionLists,
                                                                                      VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
                                                                                      IList<VALNEVIK.Huxley.API.Entities.IJournalTransaction> journalTransactions)
        {
            // Caches keyed by item id, so each inventoried item is loaded and its conversion rate
            // worked out once per call.
            Dictionary<int, APIEntities.IItem> getItemDictionary = new Dictionary<int, APIEntities.IItem>();
            // The conversion rate is stock units per buying unit; the same dictionary is passed to
            // the average cost calculator for the offsets.
            Dictionary<int, double> getConversionRateDictionary = new Dictionary<int, double>();
            // Create the new transaction for the event
            foreach (APIEntitesLines.IPurchaseEventItemLine eventLine in SortInventoryLinesToProcessInventoryTransactions(
                ((BusinessLayer.API.IInventoryBasedEvent)accountingEvent).InventoryEventLines.Cast<APIEntitesLines.IPurchaseEventItemLine>()))
            {
                // Lines without an item are skipped entirely.
                if (eventLine.ItemId.HasValue)
                {
                    // The inventoried check runs only for items not yet cached; non-inventoried
                    // items are never cached, so the check repeats for each of their lines.
                    if (!getItemDictionary.ContainsKey(eventLine.ItemId.Value))
                    {
                        // Items that do not exist or are not inventoried produce no transaction.
                        if (ItemService.IsItemExistIsInventoriedItem(ds, eventLine.ItemId.Value) == false)
                            continue;
                    }
                    APIEntities.IItem item = null;
                    if (!getItemDictionary.TryGetValue(eventLine.ItemId.Value, out item))
                    {
                        // Loaded once per item and cached together with its conversion rate.
                        item = ItemService.GetItemById(ds, eventLine.ItemId.Value);
                        //added the getItem into the dictionary after looking at the db.
                        getItemDictionary.Add(eventLine.ItemId.Value, item);
                        // The rate falls back to 1.0 when the item has no purchased-item data or
                        // no items-per-buying-unit value.
                        getConversionRateDictionary
                            .Add(eventLine.ItemId.Value, item.PurchasedItem == null ? 1.0 :  
                                item.PurchasedItem.NumberItemsPerBuyingUnit ?? 1.0 );
                    }
                    // Always present, because it is added in the same step that caches the item.
                    var conversionRate = getConversionRateDictionary[eventLine.ItemId.Value];

                    // Only components that are post-event components are summed, each read as a
                    // tax component whose Amount must have a value.
                    var totalTax = eventLine.TaxTransaction == null
                                       ? 0
                                       : eventLine.TaxTransaction.Component.OfType<APIEntities.IPostEventComponent>().Sum(
                                           x => (x as APIEntities.ITaxTransactionComponent).Amount.Value);
                    // Cost per stock unit includes tax; e.g. Amount 100, tax 10, UnitCount 2 and
                    // rate 5 give 110 / (2 × 5) = 11. A zero unit count falls back to the entered
                    // unit amount.
                    var averageCost = eventLine.UnitCount != 0
                                          ? (eventLine.Amount.Value + totalTax)/(eventLine.UnitCount*
                                                                                 ((decimal) conversionRate))
                                          : eventLine.UnitAmount.Value;

                    // Quantities are converted to stock units as UnitCount times the rate; the
                    // item must have an asset account and the line a location, or .Value throws.
                    transactionLists = transactionLists.Concat(InventoryTransactionService.CreatePurchaseEventTransaction(
                        ds,
                        transactionLists,
                        accountingEvent.DateOccurred,
                        (ServiceEvents.ISAPIPurchaseEvent)accountingEvent,
                        ((double) eventLine.UnitCount)*conversionRate,
                        averageCost,
                        (eventLine.Amount.Value + totalTax),
                        item.AssetAccountId.Value,
                        item.CostOfSalesAccountId,
                        eventLine.ItemId.Value, eventLine.LocationId.Value));
                }
            }
            // Create any inventory transactions to store the CoGS adjustments for negative inventory sales
            var transOffset = InventoryTransactionService.OffsetPurchaseEventWithNegativeSale(ds,
                                                                              accountingEvent.DateOccurred,
                                                                              accountingEvent,
                                                                              transactionLists.Where(x => x.CostOfSalesAccountId.HasValue),
                                                                              new BusinessEventAverageCostCalculator<BusinessLayer.API.IInventoryAmountEventLine>(
                                                                                  ((BusinessLayer.API.IInventoryBasedEvent)accountingEvent).InventoryEventLines.Cast<BusinessLayer.API.IInventoryAmountEventLine>(), true, getConversionRateDictionary));
            // Add the cogs adjustment transactions to the transactions result
            transactionLists = transactionLists.Concat(transOffset);

            // Create CoGS journal lines
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, transactionLists, false);

            // The returned sequence holds, in order, the seed transactions, the new purchase
            // transactions and the negative-sale offsets; offsets receive only transactions that
            // have a cost of sales account.
            return transactionLists;
        }

        /// <summary>
        /// Lines with a zero or positive unit count come first, then negative ones, keeping the
        /// entered order within each group, so stock is added before it is taken away.
        /// </summary>
        private static IEnumerable<APIEntitesLines.IPurchaseEventItemLine> SortInventoryLinesToProcessInventoryTransactions(
            IEnumerable<APIEntitesLines.IPurchaseEventItemLine> eventLines)
        {
            return eventLines.Where(e => e.UnitCount >= 0).Concat(eventLines.Where(e => e.UnitCount < 0));
        }

        /// <summary>
        /// Reverses the receival only when the event has at least one purchase item line.
        /// </summary>
        public void ReversePurchaseOrderAndReceiveItemEvent(
                APICore.IDataSession ds,
                VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent)
        {
            if (IsInventoryEvent(accountingEvent))
            {
                // Reverse any received items attached to the purchase order
                ReverseReceiveItemEvent(ds, accountingEvent);
            }
        }

        // if no purchase order exists then no reversal needed
        private void ReverseReceiveItemEvent(APICore.IDataSession ds, APIEntities.IPurchaseEvent accountingEvent)
        {
            // Without a source purchase order there is nothing to reverse.
            if (accountingEvent.SourcePurchaseOrderId != null)
            {
                bool readOnly = ((BusinessLayer.Core.IUnitOfWork)ds).ReadOnly;

                // Get the receival event that has the same purchase order id as on the accounting event.
                ServiceEntityServices.ISAPIReceiveItemEventService receiveItemEventService = (ServiceEntityServices.ISAPIReceiveItemEventService)
                    AppCompanyFile.Application.CreateService<APIServices.Accounting.IReceiveItemEventService>(AppCompanyFile);
                // Looks up the receive-item event recorded against the purchase order; a null
                // result skips the whole reversal.
                var receiveItemEvents = ((APIServices.Accounting.IReceiveItemEventService)receiveItemEventService).GetItemByOrderId(accountingEvent.SourcePurchaseOrderId.Value);

                // Check that an existing receival event has been found.
                if (receiveItemEvents != null)
                {
                    // Get the puchase order and create a reversal using the puchase order service
                    var purchaseOrderService = (ServiceEntityServices.ISAPIPurchaseOrderService)
                            AppCompanyFile.Application.CreateService<APIServices.Accounting.IPurchaseOrderService>(AppCompanyFile);
                    // The purchase order reversal is dated to the purchase, reopened, and given a
                    // memo that quotes the receival's event id.
                    var purchaseOrder = purchaseOrderService.GetItemById(accountingEvent.SourcePurchaseOrderId.Value);
                    var poReversal = purchaseOrderService.GetReversal(purchaseOrder);
                    poReversal.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, receiveItemEvents.EventId);
                    poReversal.DateOccurred = accountingEvent.DateOccurred;
                    ((ServiceOrderQuotes.ISAPIPurchaseOrder)poReversal).Status = VALNEVIK.Huxley.API.Entities.PurchaseOrderStatus.Open;

                    // Attach entity to session that is not readonly to save changes (i.e. not creating an new temporary object
                    // to work out taxtransaction and discounts etc in EndToEndTesting).
                    var poReversalId = purchaseOrderService.InsertItem(ds, poReversal, false);
                    // The order reversal is submitted straight away only in a writable session.
                    if (readOnly == false)
                    {
                        // Need submit as this is an insert but doesn't happen anywhere else as parent.
                        ((BusinessLayer.Core.IUnitOfWork)ds).SubmitChanges();
                    }

                    // Create reversal receival event for original event
                    var reversal = receiveItemEventService.GetReversal(receiveItemEvents);
                    // The receival reversal uses the same memo and date as the order reversal.
                    reversal.Memo = string.Format(Languages.ReceiveItem_ReversalMemoText, receiveItemEvents.EventId);
                    reversal.DateOccurred = accountingEvent.DateOccurred;
                    ((ServiceEvents.ISAPIBusinessEvent)reversal).IsFinanciallyEditable = false;

                    // Links the receival reversal to the new order reversal, or to no order when
                    // the insert returned null.
                    reversal.SourcePurchaseOrderId = poReversalId == null ? (int?) null : poReversalId.Id;
                    // Map original puchase order line item id's with new reversal received event lines
                    List<BLEntities.PurchaseOrderItemLine> poLineItems = (poReversalId != null)
                        ? poReversalId.Lines.OfType<BLEntities.PurchaseOrderItemLine>().OrderBy(l => l.Id).ToList()
                        : null;

                    // The item service is used only to decide which order lines are inventoried.
                    var applicationContextService = AppCompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.IItemService>(AppCompanyFile);

                    // A copy is filtered so lines can be removed while the original list is being
                    // iterated.
                    if (poLineItems != null)
                    {
                        // A line is dropped only when its item exists and is not inventoried;
                        // lines without an item, or whose item is not found, stay in the mapping.
                        var clonedPurchaseOrderLineItems = poLineItems.ToList();
                        foreach (var poItemLine in poLineItems)
                        {
                            if (poItemLine.ItemId != null)
                            {
                                var poItem = applicationContextService.GetItemById(poItemLine.ItemId.Value);
                                if (poItem != null && !poItem.IsInventoried)
                                {
                                    clonedPurchaseOrderLineItems.Remove(poItemLine);
                                }
                            }
                        }

                        // Mapping is positional, since the order lines are sorted by id: the n-th
                        // remaining order line goes to the n-th reversal line, so reversal.Lines
                        // must have at least that many entries.
                        for (int count = 0; count < clonedPurchaseOrderLineItems.Count; count++)
                        {
                            reversal.Lines[count].PurchaseOrderItemLineId = clonedPurchaseOrderLineItems[count].Id;
                        }
                    }

                    // The reversal is saved only when the session is writable.
                    receiveItemEventService.InsertItem(ds, reversal, !readOnly);

                    // The original receival is locked only when the session is writable.
                    if (readOnly == false)
                    {
                        // Set original receival event to be non financially editable so a report can be run at this date.
                        receiveItemEventService.SetReceiveItemEventToNonEditable(ds, receiveItemEvents.Id);
                    }
                }
            }
        }

        /// <summary>
        /// For updates, adds the lines' units, the amounts of their finance lines and the item's
        /// system CoGS adjustments to the register; e.g. adjustments of -10.004 and -2 add 12.00 to
        /// CostOfSales.
        /// </summary>
        protected override void EditHistoryForItemFromEventLinesForUpdate(
            VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
            ServiceEntities.ISAPIItemRegister itemRegister, 
            ICollection<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> eventLines, 
            IEnumerable<ServiceEntities.ISAPIInventoryTransaction> inventoryTransactions)
        {
            // PurchaseAmount is initialised only when a finance line exists, matching the only
            // case where it is changed below.
            InitializeLinesData(itemRegister, eventLines.OfType<BusinessLayer.API.IFinanceLine>().Any());
            var cogsAdjustmentTotal = inventoryTransactions
                .Where(i => i.ItemId == itemRegister.ItemId && i.IsSystemCostOfGoodsSoldAdjustment)
                .Sum(invTran => invTran.UnitAmount * -1m);
            cogsAdjustmentTotal = RoundingUtility.Round(cogsAdjustmentTotal, 2);
            // Units are summed over every line, but amounts only over finance lines.
            itemRegister.PurchaseUnits = itemRegister.PurchaseUnits + eventLines.Sum(l => l.UnitCount);
            itemRegister.PurchaseAmount = itemRegister.PurchaseAmount + eventLines.OfType<BusinessLayer.API.IFinanceLine>().Sum(l => l.Amount.Value);
            itemRegister.CostOfSales = itemRegister.CostOfSales + cogsAdjustmentTotal;
        }

        /// <summary>
        /// Mirrors the update case but subtracts units, finance amounts and the rounded CoGS total.
        /// </summary>
        protected override void EditHistoryForItemFromEventLinesForDelete(
            VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
            ServiceEntities.ISAPIItemRegister itemRegister,
            ICollection<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> eventLines,
            IEnumerable<ServiceEntities.ISAPIInventoryTransaction> inventoryTransactions)
        {
            InitializeLinesData(itemRegister, eventLines.OfType<BusinessLayer.API.IFinanceLine>().Any());
            var cogsAdjustmentTotal = inventoryTransactions
                .Where(i => i.ItemId == itemRegister.ItemId && i.IsSystemCostOfGoodsSoldAdjustment)
                .Sum(invTran => invTran.UnitAmount * -1m);
            cogsAdjustmentTotal = RoundingUtility.Round(cogsAdjustmentTotal, 2);
            itemRegister.PurchaseUnits = itemRegister.PurchaseUnits - eventLines.Sum(l => l.UnitCount);
            itemRegister.PurchaseAmount = itemRegister.PurchaseAmount - eventLines.OfType<BusinessLayer.API.IFinanceLine>().Sum(l => l.Amount.Value);
            itemRegister.CostOfSales = itemRegister.CostOfSales - cogsAdjustmentTotal;            
        }

        /// <summary>
        /// Turns null totals into zero so the additions and subtractions above don't yield null
        /// through lifted arithmetic.
        /// </summary>
        private static void InitializeLinesData(ServiceEntities.ISAPIItemRegister itemRegister, bool eventLine)
        {
            if (itemRegister.PurchaseUnits == null)
                itemRegister.PurchaseUnits = 0;

            if (eventLine)
            {
                if (itemRegister.PurchaseAmount == null)
                    itemRegister.PurchaseAmount = 0;
            }
        }

        /// <summary>
        /// Any purchase item line makes the event an inventory event, whether or not its item is
        /// inventoried.
        /// </summary>
        protected override bool IsInventoryEvent(VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent)
        {
            return accountingEvent.Lines.OfType<APIEntitesLines.IPurchaseEventItemLine>().Any();
        }
    }
}
