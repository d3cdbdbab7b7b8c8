/*
 * Lifecycle visitor for inventory move events that records inventory transactions rather than
 * journals. Insert creates move transactions. Update first reverses the event's existing inventory
 * transactions and then creates them again from the current lines. Reversal reverses against the
 * event's InventoryReversalBusinessEventId. The event's lines are grouped by item, and a unit cost
 * is chosen for each inventoried item. One move transaction call is made per line, and all three
 * hooks return null.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	internal class InventoryMoveEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<IInventoryMoveEvent, ISAPIInventoryMoveEvent, IInventoryMoveEventLine>
	{
		public InventoryMoveEventLifeCycleVisitor(ICompanyFile cf)
			: base(cf)
		{

		}

		protected override IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds, IInventoryMoveEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
		{
			// InventoryReversalBusinessEventId is read with .Value, so it must be set on any event
			// being reversed.
			this.InventoryTransactionService.ReverseBusinessEventForReversal(ds, accountingEvent, ((IBaseInventoryBasedEvent)accountingEvent).InventoryReversalBusinessEventId.Value);

			// No new transactions due to Reversal
			return null;
		}

		protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds, IInventoryMoveEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
		{
			CreateInventoryTransactionForEvent(ds, accountingEvent);

			return null;
		}

		protected override IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds, IInventoryMoveEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
		{
			// The earlier transactions are reversed at the event's InventoryDateOccurred before
			// new ones are created from the edited lines.
			this.InventoryTransactionService.ReverseBusinessEventForUpdate(ds, ((IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);

			CreateInventoryTransactionForEvent(ds, accountingEvent);

			return null;
		}

		private void CreateInventoryTransactionForEvent(IDataSession ds, IInventoryMoveEvent accountingEvent)
		{
			List<ISAPIInventoryTransaction> transactionList = new List<ISAPIInventoryTransaction>();

			foreach (var group in accountingEvent.Lines.GroupBy(e => e.ItemId))
			{
				// group.Key.Value requires every line to carry an ItemId. Lines for the same item
				// share one lookup.
				var item = this.ItemService.GetItemById(group.Key.Value);

				if (item.IsInventoried)
				{
					// Items that are not inventoried are skipped entirely, so their lines produce
					// no transactions.
					var standardCost = default (decimal);

					if (item.PurchasedItem != null)
					{
						// The last purchased price is preferred, with standard cost as the
						// fallback. For example, a price of 0 with a standard cost of 4.50 gives
						// 4.50. An item with no PurchasedItem keeps a cost of 0.
						standardCost = item.PurchasedItem.LastPurchasedPrice;
						if (standardCost == decimal.Zero) 
						{
							standardCost = item.PurchasedItem.StandardCost;
						}
					}

					// One track list is created per item and passed to every
					// CreateMoveItemTransaction call for that item's lines.
					List<ISAPIMoveItemTrack> moveItemTrackList = new List<ISAPIMoveItemTrack>();

					// Lines are processed in ascending UnitCount order, so a line of -5 is handled
					// before a line of +5.
					foreach (var lineitem in group.OrderBy(e => e.UnitCount))
					{
						transactionList.AddRange(this.InventoryTransactionService.CreateMoveItemTransaction(ds, moveItemTrackList, ((IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred,
						                                                                                    (ISAPIInventoryMoveEvent) accountingEvent, (double)lineitem.UnitCount, standardCost, item.AssetAccountId,
																											item.CostOfSalesAccountId, item.Id, lineitem.LocationId.Value));
					}
				}
			}
		}

		protected override bool IsInventoryEvent(IInventoryMoveEvent accountingEvent)
		{
			// Every move event counts as an inventory event.
			return true;
		}
	}
}
