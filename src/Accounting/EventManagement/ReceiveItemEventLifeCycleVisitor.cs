/*
 * Creates, reverses and re-creates the inventory transactions of receive-item events, as the
 * receive-item case of an inventory event life cycle. Insert turns each event line whose item has
 * an asset account into a receive transaction priced per stocking unit, and update first reverses
 * the event's existing transactions through the service and then inserts again. Reversal hands off
 * to the service with the event's reversal business event id. Delete branches on the source
 * purchase order's status: for a closed order it builds negating transactions itself, linking each
 * to an inventory pool, then restamps originals and reversals alike; otherwise it hands off to the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer.DataRepository;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using IEntity = VALNEVIK.Huxley.API.Core.IEntity;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Contains logic for managing a receive items life cycle for API services
    /// generics are <ReceiveItemEvent, SAPIReceiveItemEvent, ReceiveItemEventLine>
    /// </summary>
    internal class ReceiveItemEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<IReceiveItemEvent, ISAPIReceiveItemEvent, IReceiveItemEventLine>
    {
        public ReceiveItemEventLifeCycleVisitor(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// SourcePurchaseOrderId must have a value, since reading Value on an empty nullable throws
        /// before either branch runs.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> DeleteInventoryTransactionsForEvent(IDataSession ds, IReceiveItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            // Filled in place by ProcesssReceiveItemReversal in the closed branch and returned; it
            // stays empty when the event has no transactions.
            var inventoryTransactionsReveresed = new List<ISAPIInventoryTransaction>();

            // Reverse transactions on delete
            if (PurchaseOrderService.GetPurchaseStatus(ds, accountingEvent.SourcePurchaseOrderId.Value) == PurchaseStatus.Closed)
            {
                var inventoryTransactionsToReverse = InventoryTransactionService.GetTransactionsByEventId(ds, accountingEvent.Id);
                // With nothing to reverse, the method returns early and no memo or business event
                // update is made.
                if (inventoryTransactionsToReverse.Count() == 0)
                    return inventoryTransactionsReveresed;

                ProcesssReceiveItemReversal(ds, accountingEvent.DateOccurred, inventoryTransactionsToReverse, inventoryTransactionsReveresed);
                // Runs after the reversals exist, because building them reads each original's Id
                // and Quantity; both originals and reversals then get the same memo and lose their
                // business event link.
                UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(ds, inventoryTransactionsToReverse, accountingEvent.EventId);
                UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(ds, inventoryTransactionsReveresed, accountingEvent.EventId);
            }
            else
            {
                // Open orders use the event's inventory date, not DateOccurred, and the service's
                // result is returned directly.
                return InventoryTransactionService.ReverseBusinessEventForDelete(ds, ((IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);
            }
            return inventoryTransactionsReveresed;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds, IReceiveItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            // InventoryReversalBusinessEventId must have a value or reading Value throws.
            return InventoryTransactionService.ReverseBusinessEventForReversal(ds, accountingEvent, ((IBaseInventoryBasedEvent)accountingEvent).InventoryReversalBusinessEventId.Value);
        }

        protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds, IReceiveItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            // An empty start lets InsertForEvent append with Concat; unlike update, no prior
            // reversals are included.
            IEnumerable<ISAPIInventoryTransaction> transactionList = new List<ISAPIInventoryTransaction>();
            transactionList = InsertForEvent(ds, transactionList, accountingEvent, journalTransactions);
            return transactionList;
        }

        protected override IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds, IReceiveItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            // The service's reversals of the existing transactions come first, so the returned
            // sequence holds both those reversals and the newly inserted transactions.
            IEnumerable<ISAPIInventoryTransaction> transactionList = InventoryTransactionService.ReverseBusinessEventForUpdate(ds, accountingEvent.DateOccurred, accountingEvent.Id);
            transactionList = InsertForEvent(ds, transactionList, accountingEvent, journalTransactions);
            return transactionList;
        }

        protected IEnumerable<ISAPIInventoryTransaction> InsertForEvent(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> transactionList, IReceiveItemEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            foreach (var item in accountingEvent.Lines)
            {
                var itemRetrieved = ItemService.GetItemById(ds, item.ItemId.Value);
                // Items per buying unit, defaulting to 1 when the item has no purchased-item data
                // or the count is null.
                var pilbc = (itemRetrieved.PurchasedItem == null) ? 1 : itemRetrieved.PurchasedItem.NumberItemsPerBuyingUnit.GetValueOrDefault(1);
                // Converts buying units to stocking units, e.g. 3 cases of 12 gives 36.
                double receivedQuantityInStockingUnit = (double)item.UnitCount*pilbc;
                // Spreads the buying-unit price over stocking units, e.g. 24.00 per case of 12
                // gives 2.00 each.
                decimal cost = item.UnitAmount.Value/(decimal)pilbc;

                // only items with an asset account get an inventory transaction
                if (itemRetrieved.AssetAccountId != null)
                {
                    // The service call runs now and Concat only chains its result; ItemId and
                    // LocationId are cast from nullables, so a null in either throws.
                    transactionList = transactionList.Concat(InventoryTransactionService.CreateReceiveItemTransaction(ds, accountingEvent.DateOccurred, (ISAPIReceiveItemEvent)accountingEvent, receivedQuantityInStockingUnit,
                        cost, false, (int)itemRetrieved.AssetAccountId, (int)item.ItemId, (int)item.LocationId));
                }
            }
            return transactionList;
        }

		

		/// <summary>
		/// Every receive-item event is reported as an inventory event, regardless of its contents.
		/// </summary>
		protected override bool IsInventoryEvent(IReceiveItemEvent accountingEvent)
		{
            return true;
		}

        private void ProcesssReceiveItemReversal(IDataSession ds, DateTime dateOccurred, 
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse, 
            List<ISAPIInventoryTransaction> reversedInventoryTransactions)
        {
            // Produces one reversal per original, in input order, appended to the caller's list.
            foreach (var transaction in inventoryTransactionsToReverse)
            {
                reversedInventoryTransactions.Add(CreateReceiveItemInventoryTransactionReversal(ds, dateOccurred, transaction));
            }
        }

        private ISAPIInventoryTransaction CreateReceiveItemInventoryTransactionReversal(IDataSession ds, DateTime dateOccurred, 
            ISAPIInventoryTransaction reversingInventoryTransacton)
        {
            // The reversal copies the original's type, accounts, item and unit amount, is dated by
            // the event date, and points back through ReversedTransactionId.
            var newtrans = (ISAPIInventoryTransaction)InventoryTransactionService.GetNewItem();
            newtrans.InventoryTransactionType = reversingInventoryTransacton.InventoryTransactionType;
            newtrans.EntryType = reversingInventoryTransacton.EntryType;
            newtrans.TransactionDate = dateOccurred;
            // Negation chooses the pool branch below: an original of -5 gives +5 and a new pool,
            // an original of +5 gives -5 and a pool decrement.
            newtrans.Quantity = -reversingInventoryTransacton.Quantity;
            newtrans.UnitAmount = reversingInventoryTransacton.UnitAmount;
            newtrans.ItemId = reversingInventoryTransacton.ItemId;
            newtrans.AssetAccountId = reversingInventoryTransacton.AssetAccountId;
            newtrans.CostOfSalesAccountId = reversingInventoryTransacton.CostOfSalesAccountId;
            newtrans.ReversedTransactionId = reversingInventoryTransacton.Id;

            IInventoryPool targetedPool = null;
            ISAPIInventoryPool pool;

            //if we're reversing a transaction with a negative quantity, we must increase the correct pool
            if (newtrans.Quantity > 0)
            {
                // A positive reversal puts stock back, so a fresh receive pool is created with the
                // reversal's quantity, item and unit amount.
                var poolId = InventoryPoolService.CreateReceiveItemsPool(newtrans.Quantity, newtrans.ItemId, newtrans.UnitAmount);
                pool = (ISAPIInventoryPool)InventoryPoolService.GetPoolById(poolId);
            }
            //if we're reversing one that would add inventory, we need to decrease the pool instead
            else
            {
                //check for matching new pool as well
                var newTransReceiveReversals = InventoryTransactionService.GetTransactionsByEventReversedTransactionId(ds, reversingInventoryTransacton.Id);
                // Zero means no known pool; the chain walked next is the original's first
                // reversal, then that reversal's first reversal, whose pool becomes the candidate.
                var reversalPoolId = 0;
                if (newTransReceiveReversals.Count() > 0)
                {
                    var newTransNegativeReversals = InventoryTransactionService.GetTransactionsByEventReversedTransactionId(ds, newTransReceiveReversals.FirstOrDefault().Id);
                    if (newTransNegativeReversals.Count() > 0)
                    {
                        reversalPoolId = newTransNegativeReversals.FirstOrDefault().InventoryPoolId;
                    }
                }
                
                //now try to get the pool based on the reversal pool id
                var reversalPool = !reversalPoolId.IsNew() ? InventoryPoolService.GetPoolById(ds, reversalPoolId) : null;

                //See if we know the original pool we got the item from. If we know the pool for certain, we can just use it.
                //They key part here is to ensure that we add the cost (which we also negate to get the reversed amount) back into the pool
                //we took it from.
                //Otherwise, Let's try to find an open negative pool of the same quantity and cost as the transaction we're reversing. Using this will
                //keep the inventory indicators balanced
                if (reversalPool == null || reversalPool.IsClosed || -newtrans.Quantity != reversalPool.Quantity || newtrans.UnitAmount != reversalPool.ActualCost)
                {
                    // When the chained pool is missing, closed, or differs in quantity or cost,
                    // open pools for the item are scanned newest first (highest Id); for an
                    // original of 5 at 2.00, the first NegativeList pool with Quantity 5 and
                    // ActualCost 2.00 wins, and with no match reversalPoolId keeps its earlier
                    // value.
                    var openPools = InventoryPoolService.GetOpenPoolsForItemId(ds, newtrans.ItemId).ToList().OrderByDescending(p => p.Id);
                    foreach (var openPool in openPools)
                    {
                        if ((openPool.PoolType == InventoryPoolType.NegativeList) && (-newtrans.Quantity == openPool.Quantity) && (newtrans.UnitAmount == openPool.ActualCost))
                        {
                            reversalPoolId = openPool.Id;
                            break;
                        }
                    }
                }

                targetedPool = InventoryPoolService.GetPoolById(ds, reversalPoolId);

                // Decrements by the original's quantity, which is positive in this branch.
                pool = InventoryPoolService.DecrementReceiveOrNegativePool(ds, (ISAPIInventoryPool)targetedPool, reversingInventoryTransacton.Quantity);
            }

            // The link is set before the insert so the stored reversal carries its pool.
            ConnectTransactionToPool(newtrans, pool);
            InventoryTransactionService.InsertBusinessEvent(ds, newtrans);
            return newtrans;
        }

        /// <summary>
        /// ties a transaction to a pool
        /// </summary>
        /// <param name="newtrans"></param>
        /// <param name="pool"></param>
        private static void ConnectTransactionToPool(ISAPIInventoryTransaction newtrans, ISAPIInventoryPool pool)
        {
            // A null pool leaves the transaction without any pool link.
            if (pool == null)
            {
                return;
            }

            // A pool without an id yet is attached by object reference; a stored pool is linked by
            // its id.
            if (pool.Id.IsNew())
            {
                ((InventoryTransaction)newtrans).InventoryPool = (InventoryPool)pool;
            }
            else
            {
                newtrans.InventoryPoolId = pool.Id;
            }
        }

        private void UpdateInventoryTransactionBusinessEventForDeleteOrUpdate(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionsToReverse,  string businessEventId)
        {
            // Every transaction passed in, original or reversal, gets this same memo naming the
            // event.
            var description = "Delete/Update for Business Event Id: " + businessEventId;
            foreach (var transaction in inventoryTransactionsToReverse)
            {
                transaction.Memo = description;
                (transaction as IInventoryTransaction).BusinessEventId = null;
                // Each change is written through the service one transaction at a time.
                InventoryTransactionService.UpdateBusinessEvent(ds, transaction);
            }
        }
    }
}
