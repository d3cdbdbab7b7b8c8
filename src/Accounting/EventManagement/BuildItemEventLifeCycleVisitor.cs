/*
 * Drives the inventory side of build-item events. On insert, update and reversal it produces
 * inventory transactions from the event and adds cost-of-goods-sold journal lines for them to the
 * supplied journal list. Update first reverses the event's existing transactions and copies its
 * system COGS adjustment, then rebuilds from the lines, so its final list holds both. Lines are
 * ordered with non-negative quantities first, only inventoried items get build transactions, and
 * offsetting transactions priced by an average over all lines are appended. Except on delete,
 * history processing then passes each transaction's unit amount to the item's last-price update.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.VersionIndependent.CoreBusiness;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    internal class BuildItemEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<IBuildItemEvent, ISAPIBuildItemEvent, IBuildItemEventLine>
    {
        public BuildItemEventLifeCycleVisitor(ICompanyFile cf) : base(cf) { }


        /// <summary>
        /// Requires InventoryReversalBusinessEventId to have a value, because reading Value on an
        /// empty one throws. COGS journal lines are added for the reversing transactions only.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds,
            IBuildItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            var inventoryTransactions = InventoryTransactionService.ReverseBusinessEventForReversal(ds, accountingEvent,
                accountingEvent.InventoryReversalBusinessEventId.Value);
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, inventoryTransactions);
            return inventoryTransactions;
        }

        /// <summary>
        /// Starts from an empty list, so only the newly created transactions and their offsets get
        /// COGS journal lines.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds, IBuildItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            IEnumerable<ISAPIInventoryTransaction> transactionLists = new List<ISAPIInventoryTransaction>();
            transactionLists = CreateInventoryTransactionAndJournalsForEvent(ds, transactionLists, accountingEvent,
                journalTransactions);
            return transactionLists;
        }

        /// <summary>
        /// The order of steps matters. The existing transactions are reversed at
        /// InventoryDateOccurred, then the copied system COGS adjustment is appended, and both go
        /// into creation as prior transactions and are included in the COGS journal lines.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds, IBuildItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            var transactions = InventoryTransactionService.ReverseBusinessEventForUpdate(ds,
                accountingEvent.InventoryDateOccurred, accountingEvent.Id);
            transactions = transactions.Concat(InventoryTransactionService.CopySystemCogsAdjustment(ds,
                accountingEvent));
            transactions = CreateInventoryTransactionAndJournalsForEvent(ds, transactions,
                accountingEvent, journalTransactions);
            return transactions;
        }

        /// <summary>
        /// Build-item events make no item-history edits on update or on delete.
        /// </summary>
        protected override void EditHistoryForItemFromEventLinesForUpdate(IBuildItemEvent buildItemEvent, ISAPIItemRegister itemRegister,
            ICollection<IBuildItemEventLine> eventLines, IEnumerable<ISAPIInventoryTransaction> sapiInventoryTransactions)
        {

        }

        protected override void EditHistoryForItemFromEventLinesForDelete(IBuildItemEvent accountingEvent, ISAPIItemRegister itemRegister,
            ICollection<IBuildItemEventLine> eventLines, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {

        }

        /// <summary>
        /// Each CreateBuildItemTransaction call receives the list built so far, so later lines see
        /// earlier transactions. Non-inventoried items add nothing. For inventoried ones, ItemId,
        /// LocationId and AssetAccountId must all have values.
        /// </summary>
        private IEnumerable<ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(IDataSession ds,
            IEnumerable<ISAPIInventoryTransaction> transactionLists,
            IBuildItemEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            var lines = SortInventoryLinesToProcessInventoryTransactions(accountingEvent.Lines);
            foreach (var line in lines)
            {
                var item = ItemService.GetItemById(ds, line.ItemId.Value);
                if (item.IsInventoried)
                {
                    transactionLists = transactionLists.Concat(
                        InventoryTransactionService.CreateBuildItemTransaction(ds, transactionLists,
                            accountingEvent.DateOccurred, (ISAPIBuildItemEvent)accountingEvent, (double)line.UnitCount, line.UnitAmount, line.TotalAmount,
                            item.AssetAccountId.Value, item.CostOfSalesAccountId, line.ItemId.Value, line.LocationId.Value));
                }
            }
            // Offsets are computed against the whole accumulated list. Their cost comes from an
            // average over all event lines, not only the inventoried ones. They join the list
            // before any COGS journal lines are added.
            var offsettingTransactions = InventoryTransactionService.OffsetPurchaseEventWithNegativeSale(
                    ds, accountingEvent.DateOccurred, accountingEvent, transactionLists,
                    new BusinessEventAverageCostCalculator<IInventoryAmountEventLine>(
                        accountingEvent.Lines.Cast<IInventoryAmountEventLine>()));

            transactionLists = transactionLists.Concat(offsettingTransactions);
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, transactionLists);

            return transactionLists;

        }

        /// <summary>
        /// Lines with UnitCount of zero or above come before negative ones, and order within each
        /// group is kept. For example, counts 5, -2, 3 become 5, 3, -2.
        /// </summary>
        private static IEnumerable<IBuildItemEventLine> SortInventoryLinesToProcessInventoryTransactions(
            IEnumerable<IBuildItemEventLine> eventLines)
        {
            return eventLines.Where(e => e.UnitCount >= 0)
                .Concat(
                    eventLines.Where(e => e.UnitCount < 0));
        }

        /// <summary>
        /// Every build-item event is treated as an inventory event.
        /// </summary>
        protected override bool IsInventoryEvent(IBuildItemEvent accountingEvent)
        {
            return true;
        }

        public override void ProcessInvTransForHistory(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> transactionList, EventAction eventAction)
        {
            base.ProcessInvTransForHistory(ds, transactionList, eventAction);

            // Deleted events skip the last-price update. Otherwise each transaction's unit amount
            // is passed in list order, so an item appearing twice is updated last by its later
            // transaction.
            if (eventAction == EventAction.Delete)
                return;
            foreach (var transaction in transactionList)
            {
                ItemService.UpdateLastPriceForInventoriedItem(ds, transaction.ItemId, transaction.UnitAmount);
            }
        }
    }
}
