/*
 * Specialises the inventory event life cycle for inventory adjustment events. Insert, update and
 * reverse each produce inventory transactions through InventoryTransactionService, then add
 * cost-of-goods-sold journal lines to the journal transactions passed in. Insert and update share
 * one private helper. It creates an adjustment transaction for each inventoried line, taking
 * non-negative quantities first, and then appends offsetting transactions. Update first reverses
 * the event's earlier transactions and copies system COGS adjustments, so the helper builds on top
 * of those. Line history editing is empty here, and outside deletes, processing history also
 * refreshes each item's last price from the transactions.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.History.Core;
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The inventory version of the business event life cycle.
    /// </summary>
    internal class InventoryAdjustmentEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<IInventoryAdjustmentEvent, ISAPIInventoryAdjustmentEvent, IInventoryAdjustmentEventLine>
    {
        /// <summary>
        /// Business event lifecycle of inventory visitor.
        /// </summary>
        /// <param name="cf">Company file.</param>
        public InventoryAdjustmentEventLifeCycleVisitor(ICompanyFile cf) : base(cf) { }


        #region Edit History For Event Lines

        /// <summary>
        /// Empty override, so updating an adjustment edits no item history from its lines; any
        /// history work comes only through ProcessInvTransForHistory.
        /// </summary>
        protected override void EditHistoryForItemFromEventLinesForUpdate(IInventoryAdjustmentEvent accountingEvent,
                                                                          ISAPIItemRegister itemRegister,
                                                                          ICollection<IInventoryAdjustmentEventLine> eventLines,
                                                                          IEnumerable<ISAPIInventoryTransaction> sapiInventoryTransactions)
        {
        }

        /// <summary>
        /// Empty override, so deleting an adjustment edits no item history from its lines.
        /// </summary>
        protected override void EditHistoryForItemFromEventLinesForDelete(IInventoryAdjustmentEvent accountingEvent,
                                                                          ISAPIItemRegister itemRegister,
                                                                          ICollection<IInventoryAdjustmentEventLine> eventLines,
                                                                          IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
        }

        #endregion // Edit History For Event Lines

        #region Create Inventory Transactions for Event

        protected override IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds,
                                                                                                       IInventoryAdjustmentEvent accountingEvent,
                                                                                                       IList<IJournalTransaction> journalTransactions)
        {
            // The reversal business event ID is read through IBaseInventoryBasedEvent and
            // unwrapped with .Value, so it must already be set; a null ID throws before anything
            // is reversed.
            var inventoryTransactions = InventoryTransactionService.ReverseBusinessEventForReversal(ds,
                                                                                              accountingEvent,
                                                                                              ((IBaseInventoryBasedEvent)accountingEvent).InventoryReversalBusinessEventId.Value);

            // Journal lines are derived from the reversing transactions, so the journals reflect
            // the same movements that the reversal produced.
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, inventoryTransactions);
            return inventoryTransactions;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds,
                                                                                                      IInventoryAdjustmentEvent accountingEvent,
                                                                                                      IList<IJournalTransaction> journalTransactions)
        {
            // Starts from an empty sequence because the helper appends to whatever it is given; on
            // insert there are no earlier transactions to build on.
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactionLists = new List<ISAPIInventoryTransaction>();

            // The helper returns the full sequence, including any offsets, and has already added
            // COGS journal lines for it.
            inventoryTransactionLists = 
                CreateInventoryTransactionAndJournalsForEvent(ds, inventoryTransactionLists, accountingEvent, journalTransactions);

            return inventoryTransactionLists;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds,
                                                                                                      IInventoryAdjustmentEvent accountingEvent,
                                                                                                      IList<IJournalTransaction> journalTransactions)
        {
            // In pass 1, we reverse the original transactions in accordance with the posting date of the document
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactionLists =
                InventoryTransactionService.ReverseBusinessEventForUpdate(ds, accountingEvent.DateOccurred, accountingEvent.Id);

            // The copied system COGS adjustments are appended after the reversals. The helper then
            // passes this combined sequence to each CreateAdjustItemTransaction call.
            inventoryTransactionLists = inventoryTransactionLists.Concat(
                InventoryTransactionService.CopySystemCogsAdjustment(ds, accountingEvent));

            // New transactions are appended after the reversals and copies. Journal lines are
            // produced for that whole sequence, not just for the new part.
            inventoryTransactionLists = 
                CreateInventoryTransactionAndJournalsForEvent(ds, inventoryTransactionLists, accountingEvent, journalTransactions);

            return inventoryTransactionLists;
        }

        /// <summary>
        /// Accumulates transactions onto transactionLists, which is empty on insert and holds
        /// reversals on update. Each CreateAdjustItemTransaction call receives everything
        /// accumulated so far, including transactions created for earlier lines. The method returns
        /// the combined sequence after adding COGS journal lines for all of it.
        /// </summary>
        private IEnumerable<ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(IDataSession ds,
                                                                                                     IEnumerable<ISAPIInventoryTransaction> transactionLists,
                                                                                                     IInventoryAdjustmentEvent accountingEvent, 
                                                                                                     IList<IJournalTransaction> journalTransactions)
        {
            // Lines come in sorted order. For example, quantities +5, -3, +2 are processed as +5,
            // +2, -3, so each line with zero or more units gets its transaction before any line
            // with negative units.
            foreach (var eventLine in SortInventoryLinesToProcessInventoryTransactions(accountingEvent.Lines))
            {
                // ItemId, LocationId and Amount are unwrapped with .Value, as is the item's
                // AssetAccountId when it is inventoried. Each of these must be set, or the call
                // throws.
                var itemDetails = ItemService.GetItemById(eventLine.ItemId.Value);

                // Adjustments are only done in inventored items, but At this point, we don't have the knowledge of it is "VALNEVIK.Huxley.API.ItemType.Inventory Item",
                // we can only go to next level to inspect "IInventoryAmountEventLine"
                if (itemDetails.IsInventoried)
                {
                    // Only inventoried items produce a transaction, so lines for other items are
                    // skipped silently. UnitCount is passed as a double.
                    transactionLists = transactionLists.Concat(InventoryTransactionService.CreateAdjustItemTransaction(ds,
                                                                                                                       transactionLists,
                                                                                                                       accountingEvent.DateOccurred,
                                                                                                                       (ISAPIInventoryAdjustmentEvent)accountingEvent,
                                                                                                                       (double)eventLine.UnitCount,
                                                                                                                       eventLine.UnitAmount,
                                                                                                                       eventLine.Amount.Value,
                                                                                                                       itemDetails.AssetAccountId.Value,
                                                                                                                       itemDetails.CostOfSalesAccountId,
                                                                                                                       eventLine.ItemId.Value,
                                                                                                                       eventLine.LocationId.Value));
                }
            }

            // Offset purchase transactions with sales
            IEnumerable<ISAPIInventoryTransaction> offsettransactionLists =
                InventoryTransactionService.OffsetPurchaseEventWithNegativeSale(ds,
                                                                                accountingEvent.DateOccurred,
                                                                                accountingEvent,
                                                                                transactionLists,
                                                                                new BusinessEventAverageCostCalculator<IInventoryAmountEventLine>(accountingEvent.Lines.Cast<IInventoryAmountEventLine>(),
                                                                                                                                                  false));

            // The offsetting transactions come from a BusinessEventAverageCostCalculator built
            // over all event lines, including lines for non-inventoried items. They are appended
            // after the adjustment transactions, so they are also included in the COGS journal
            // lines.
            transactionLists = transactionLists.Concat(offsettransactionLists);

            // Journal lines are added to the passed-in journal transactions as a side effect.
            // Callers therefore need that list to be mutable.
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, transactionLists);

            return transactionLists;
        }

        private static IEnumerable<IInventoryAdjustmentEventLine> SortInventoryLinesToProcessInventoryTransactions(IEnumerable<IInventoryAdjustmentEventLine> eventLines)
        {
            // A stable partition: lines keep their relative order within each group, and zero-unit
            // lines fall in the first group. The input is enumerated twice, once for each Where.
            return eventLines.Where(e => e.UnitCount >= 0).Concat(eventLines.Where(e => e.UnitCount < 0));
        }

        #endregion // Create Inventory Transactions for Event

        /// <summary>
        /// Has the event got an associated entity.
        /// Set true for inventory event.
        /// </summary>
        /// <returns>bool.</returns>
        protected override bool IsInventoryEvent(IInventoryAdjustmentEvent accountingEvent)
        {
            return true;
        }

        /// <summary>
        /// Process all of the inventory transactions which have been created during
        /// the life cycle of the event.
        /// </summary>
        /// <remarks>
        /// Last Price for Item is stored at Item level, and only updated for Purchases, Adjustments and po ro entries.
        /// </remarks>
        public override void ProcessInvTransForHistory(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> transactionList, EventAction eventAction)
        {
            // The base processing runs first for every action, delete included, before the
            // last-price step below.
            base.ProcessInvTransForHistory(ds, transactionList, eventAction);

            // A delete stops after the base processing, so removing an adjustment never changes an
            // item's last price.
            if (eventAction == EventAction.Delete)
            {
                return;
            }

            //need to update Last Price for Item for Purchases, Adjustments and po ro entries.
            foreach (var saInvTrans in transactionList)
            {
                // Called once for each transaction in sequence order, with that transaction's item
                // and unit amount. On update this includes reversal, copied and offset
                // transactions as well as the new adjustments.
                ItemService.UpdateLastPriceForInventoriedItem(ds, saInvTrans.ItemId, saInvTrans.UnitAmount);
            }
        }
    }
}
