/*
 * Keeps a sale event's inventory in step with its life cycle. It creates, reverses or rebuilds the
 * inventory transactions behind the event's item lines, adds cost-of-goods-sold journal lines for
 * them, and adjusts the item register's sold units, sold amount and cost of sales. Insert and
 * update both end in CreateInventoryTransactionAndJournalsForEvent. Update first reverses the
 * event's existing transactions and submits that change, then copies the system COGS adjustments.
 * Reversal instead matches each reversed transaction back to a sale line to recover its job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Entities.Inventory;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    internal partial class InventorySaleEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>
    {
        public InventorySaleEventLifeCycleVisitor(ICompanyFile cf) : base(cf) { }

        /// <summary>
        /// Requires InventoryReversalBusinessEventId to be set, since .Value throws on null. Every
        /// reversed transaction gets COGS journal lines on the first journal transaction, whether
        /// or not a matching line is found.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds, ISaleEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            var reversedInventoryTransactionList = InventoryTransactionService
                .ReverseBusinessEventForReversal(ds, accountingEvent, ((IBaseInventoryBasedEvent)accountingEvent).InventoryReversalBusinessEventId.Value);

            // Lines already matched are excluded from later searches. For example, two lines for
            // the same item with the same count but different jobs are each paired with one
            // reversed transaction instead of both pairing with the first line.
            var usedLines = new List<ISaleEventItemLine>();

            foreach (var reversedInventoryTransaction in reversedInventoryTransactionList)
            {
                int itemId = reversedInventoryTransaction.ItemId;
                // The reversed quantity is negated before comparison, so a line matches only when
                // its UnitCount equals minus the reversed transaction's quantity.
                decimal quantity = (decimal)reversedInventoryTransaction.Quantity * -1;

                var saleLineItem =
                    accountingEvent.Lines
                        .OfType<ISaleEventItemLine>()
                        .FirstOrDefault(x => x.UnitCount == quantity && x.ItemId.GetValueOrDefault() == itemId && !usedLines.Contains(x));

                // Stays null when no unused line matches, and the journal lines are then written
                // without a job.
                int? jobId = null;
                if (saleLineItem != null)
                {
                    usedLines.Add(saleLineItem);
                    jobId = saleLineItem.JobId;
                }

                //Add journals to journal transaction
                AddCostOfGoodSoldJournalLinesToJournalTransaction(
                    (ISAPIJournalTransaction)journalTransactions.First(), reversedInventoryTransaction, jobId: jobId);
            }

            return reversedInventoryTransactionList;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds, ISaleEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            // A new event has no prior transactions, so an empty list is passed. The grouping in
            // the shared method then yields no update details.
            IEnumerable<ISAPIInventoryTransaction> invTrans = new List<ISAPIInventoryTransaction>();
            invTrans = CreateInventoryTransactionAndJournalsForEvent(ds, invTrans, accountingEvent, journalTransactions);
            return invTrans;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds, ISaleEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            // The reversal of the event's existing transactions is submitted to the session before
            // the adjustment copy and the recreation run.
            IEnumerable<ISAPIInventoryTransaction> invTransList =
                InventoryTransactionService.ReverseBusinessEventForUpdate(ds, ((IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);
            ((IUnitOfWork)ds).SubmitChanges();

            // The returned sequence holds the reversals, then the copied system COGS adjustments,
            // then the new transactions. Concat is lazy, so it is enumerated on demand.
            invTransList = Enumerable.Concat(invTransList, InventoryTransactionService.CopySystemCogsAdjustment(ds, accountingEvent));
            invTransList = CreateInventoryTransactionAndJournalsForEvent(ds, invTransList, accountingEvent, journalTransactions);

            return invTransList;
        }

        protected override bool IsHistoryLineUpdateRequired => true;

        protected override void EditHistoryForItemFromEventLinesForUpdate(ISaleEvent accountingEvent, ISAPIItemRegister itemRegister, ICollection<ISaleEventItemLine> eventLines, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            InitializeLinesData(itemRegister, eventLines.OfType<IFinanceLine>().Any());

            // For an existing event, only transactions carrying a BusinessEventId count toward
            // cost; for a new one, all do. Each adds UnitAmount times minus Quantity. For example,
            // unit amount 4.1234 with quantity -3 gives 12.3702, which rounds to 12.37.
            decimal itemCogs = (accountingEvent.IsNew ? inventoryTransactions : inventoryTransactions.Where(inv => inv.BusinessEventId.HasValue)).Where(i => i.ItemId == itemRegister.ItemId)
                .Sum(invTran => invTran.UnitAmount * (decimal)invTran.Quantity * -1);
            //Round to 2 dp as decimal rounding in GoodsClearingId SAPIInventoryTransaction is 2 dp
            itemCogs = RoundingUtility.Round(itemCogs, 2);
            // SoldAmount sums only lines that are finance lines, and Amount.Value throws if one
            // has no amount.
            itemRegister.SoldUnits += eventLines.Sum(l => l.UnitCount);
            itemRegister.SoldAmount += eventLines.OfType<IFinanceLine>().Sum(l => l.Amount.Value);
            itemRegister.CostOfSales += itemCogs;
        }

        protected override void EditHistoryForItemFromEventLinesForDelete(ISaleEvent accountingEvent, ISAPIItemRegister itemRegister, ICollection<ISaleEventItemLine> eventLines, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            InitializeLinesData(itemRegister, eventLines.OfType<IFinanceLine>().Any());

            // Unlike the update path, every transaction for the item counts here, whatever its
            // BusinessEventId.
            decimal itemCogs = inventoryTransactions.Where(i => i.ItemId == itemRegister.ItemId).Sum(invTran => invTran.UnitAmount * (decimal)invTran.Quantity * -1);
            //Round to 2 dp as decimal rounding in GoodsClearingId SAPIInventoryTransaction is 2 dp
            itemCogs = RoundingUtility.Round(itemCogs, 2);
            // Mirrors the update path by subtracting, so an update followed by a delete of the
            // same lines and costs restores the register totals.
            itemRegister.SoldUnits -= eventLines.Sum(l => l.UnitCount);
            itemRegister.SoldAmount -= eventLines.OfType<IFinanceLine>().Sum(l => l.Amount.Value);
            itemRegister.CostOfSales -= itemCogs;
        }

        /// <summary>
        /// Turns null totals into zero so the later += and -= produce numbers. SoldUnits is always
        /// initialised; SoldAmount and CostOfSales only when the event has finance lines.
        /// </summary>
        private static void InitializeLinesData(ISAPIItemRegister itemRegister, bool eventLine)
        {
            if (!itemRegister.SoldUnits.HasValue)
            {
                itemRegister.SoldUnits = 0;
            }
            if (eventLine)
            {
                if (!itemRegister.SoldAmount.HasValue)
                {
                    itemRegister.SoldAmount = 0;
                }
                if (!itemRegister.CostOfSales.HasValue)
                {
                    itemRegister.CostOfSales = 0;
                }
            }
        }

        private IEnumerable<ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, ISaleEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            var itemAverageCostCalculator = new PurchasesOnHandAverageCostCalculator(ds, AppCompanyFile);

            // Bound to the incoming sequence, not the variable, so the later Except removes only
            // the incoming transactions that are not system COGS adjustments. Copied adjustments,
            // new transactions and offsets remain.
            var invTransForLineWithoutReversalInv = inventoryTransactionList.Where(t => !t.IsSystemCostOfGoodsSoldAdjustment);
            var itemsAfterUpdateMap = new Dictionary<int, IItem>();
            var itemExistenceMap = new Dictionary<int, bool>();
            var handledLineInLinkage = new List<ISAPIInventoryTransaction>();
            // Per item in the incoming transactions, this records whether their total quantity
            // equals the summed unit counts of the event's lines for that item, and the first
            // transaction's unit amount. For example, quantities 2 and 3 against lines of 2 and 3
            // give 5 equals 5, so true.
            var itemsUpdateDetails = inventoryTransactionList
                .GroupBy(trans => trans.ItemId)
                .Aggregate(new Dictionary<int, InventoryItemUpdateDetails>(),
                    (acc, group) =>
                    {
                        double qty = group.ToList().Sum(x => x.Quantity);
                        decimal lineQty = accountingEvent.Lines.Where(x => x is SaleEventItemLine)
                            .Select(x => (SaleEventItemLine)x).Where(x => x.ItemId == group.Key).Sum(x => x.UnitCount ?? 0);
                        acc.Add(
                            group.Key,
                            new InventoryItemUpdateDetails()
                            {
                                ItemHasUnchangedQuantity = qty.Equals(decimal.ToDouble(lineQty)),
                                CogsBeforeUpdate = group.ToList().FirstOrDefault()?.UnitAmount
                            });
                        return acc;
                    });
            // Lines with negative counts are handled before positive ones.
            foreach (ISaleEventItemLine saleEventItemLine in SortInventoryLinesToProcessInventoryTransactions(((IInventoryBasedEvent)accountingEvent).InventoryEventLines.Cast<ISaleEventItemLine>()))
            {
                var itemId = saleEventItemLine.ItemId ?? 0;
                if (!itemId.IsNew())
                {
                    bool doesItemExistIsInventoriedItem;
                    // Each item id is checked once per call, and the item entity is loaded only
                    // when the check returns true.
                    if (!itemExistenceMap.TryGetValue(itemId, out doesItemExistIsInventoriedItem))
                    {
                        doesItemExistIsInventoriedItem = ItemService.IsItemExistIsInventoriedItem(ds, itemId);
                        itemExistenceMap.Add(itemId, doesItemExistIsInventoriedItem);

                        if (doesItemExistIsInventoriedItem)
                        {
                            itemsAfterUpdateMap.Add(itemId, ItemService.GetItemById(ds, itemId));
                        }
                    }

                    if (doesItemExistIsInventoriedItem)
                    {
                        IItem itemAfterUpdate = itemsAfterUpdateMap[itemId];
                        // The line's count is in selling units. For example, 3 units at 12 items
                        // per selling unit makes a transaction for 36 items; without a sold-item
                        // definition the factor is 1.
                        double quantityInSellingUnit = itemAfterUpdate.SoldItem?.NumberItemsPerSellingUnit ?? 1;
                        var newInvTrans =
                            InventoryTransactionService.CreateSellItemTransaction(
                                ds,
                                inventoryTransactionList,
                                accountingEvent.DateOccurred,
                                (ISAPISaleEvent)accountingEvent,
                                (double)saleEventItemLine.UnitCount * quantityInSellingUnit,
                                itemAfterUpdate.AssetAccountId.Value,
                                itemAfterUpdate.CostOfSalesAccountId,
                                saleEventItemLine.ItemId.Value,
                                saleEventItemLine.LocationId,
                                itemAverageCostCalculator,
                                itemsUpdateDetails.ContainsKey(itemId) ? itemsUpdateDetails[itemId].CogsBeforeUpdate : null,
                                itemsUpdateDetails.ContainsKey(itemId) ? itemsUpdateDetails[itemId].ItemHasUnchangedQuantity : null
                            );

                        // Only Sold entries are journaled here, with the line's job. They are
                        // recorded as handled so the final loop does not journal them twice.
                        foreach (var inventoryTransaction in newInvTrans.Where(x => x.EntryType == InventoryEntryType.Sold))
                        {
                            handledLineInLinkage.Add(inventoryTransaction);
                            AddCostOfGoodSoldJournalLinesToJournalTransaction(
                                (ISAPIJournalTransaction)journalTransactions.Single(), inventoryTransaction, jobId: saleEventItemLine.JobId);
                        }

                        inventoryTransactionList = Enumerable.Concat(inventoryTransactionList, newInvTrans);
                    }
                }
            }

            // Offsets against purchase events are computed over every transaction gathered so far
            // and appended.
            var invTransOffsetList = InventoryTransactionService.OffsetPurchaseEventWithNegativeSale(ds, accountingEvent.DateOccurred, accountingEvent, inventoryTransactionList, itemAverageCostCalculator);
            inventoryTransactionList = Enumerable.Concat(inventoryTransactionList, invTransOffsetList);

            // Journals, without a job, the copied adjustments, the non-Sold new transactions and
            // the offsets.
            foreach (var inventoryTransaction in inventoryTransactionList.Except(invTransForLineWithoutReversalInv))
            {
                if (!handledLineInLinkage.Contains(inventoryTransaction))
                {
                    AddCostOfGoodSoldJournalLinesToJournalTransaction(
                        (ISAPIJournalTransaction)journalTransactions.Single(), inventoryTransaction);
                }
            }

            return inventoryTransactionList;
        }

        /// <summary>
        /// Lines with a zero or null UnitCount fail both comparisons and are dropped from
        /// processing.
        /// </summary>
        private static IEnumerable<ISaleEventItemLine> SortInventoryLinesToProcessInventoryTransactions(IEnumerable<ISaleEventItemLine> eventLines) =>
            eventLines.Where(e => e.UnitCount < 0).Concat(eventLines.Where(e => e.UnitCount > 0));

        /// <summary>
        /// An event counts as an inventory event when it has at least one sale item line.
        /// </summary>
        protected override bool IsInventoryEvent(ISaleEvent accountingEvent) => accountingEvent.Lines.OfType<ISaleEventItemLine>().Any();
    }
}
