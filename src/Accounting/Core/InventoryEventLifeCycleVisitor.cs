/*
 * Hooks inventory-based accounting events into the insert, update, delete and journal-preview
 * steps of the event life cycle, and ignores any event the subclass's IsInventoryEvent rejects.
 * Subclasses supply the inventory transactions each event creates, reverses or updates. Those
 * transactions then drive an optional item-register history update and a per-item, per-day
 * activity roll-up. Services are created on first use from the company file's application and kept
 * in private fields for the life of the instance. The class also builds balanced inventory-asset
 * and cost-of-sales journal lines and adds them to the event's journal transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Generic base for inventory event visitors; TSAPIEventInterface and TEventLineInterface fix
    /// the concrete event and line types that the history hooks receive.
    /// </summary>
    public abstract class InventoryEventLifeCycleVisitor<TEventInterface, TSAPIEventInterface, TEventLineInterface>
        : EventLifeCycleVisitor<TEventInterface, TSAPIEventInterface, TEventLineInterface>
        where TEventInterface : class, IBusinessObject
        where TSAPIEventInterface : class, TEventInterface, ICloneable<TSAPIEventInterface>, IAggregateRoot
        where TEventLineInterface : class, IBusinessObjectLine
    {
        /// <summary>
        /// Tells ProcessInvTransForHistory which life-cycle hook produced the transactions it
        /// receives.
        /// </summary>
        public enum EventAction { Insert, Update, Delete, Reverse };

        #region Fields

        /// <summary>
        /// Service caches: each stays null until its property is first read, then holds the created
        /// service.
        /// </summary>
        private ISAPIBusinessEventService _businessEventService;
        private ISAPIInventoryPoolService _InventoryPoolService;
        private ISAPIInventoryTransactionService _inventoryTransactionService;
        private ISAPIItemActivityService _itemActivityService;
        private ISAPIItemService _itemService;
        private ISAPIJournalService _journalService;
        private ISAPIPurchaseOrderService _purchaseOrderService;
        private ISAPIItemRegisterService _itemRegisterService;

        #endregion Fields

        /// <summary>
        /// Filter applied first by every public hook; when it returns false the hook does nothing,
        /// and the preview returns its input unchanged.
        /// </summary>
        protected abstract bool IsInventoryEvent(TEventInterface accountingEvent);

        /// <summary>
        /// Returns the inventory transactions created for a new event; the same sequence feeds item
        /// history and the activity roll-up.
        /// </summary>
        protected abstract IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(IDataSession ds, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions);

        /// <summary>
        /// Used instead of the insert method when the event carries an
        /// InventoryReversalBusinessEventId.
        /// </summary>
        protected abstract IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(IDataSession ds, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions);

        /// <summary>
        /// Rewrites the transactions of an already saved event and returns the new set.
        /// </summary>
        protected abstract IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(IDataSession ds, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions);

        #region Constructors

        /// <summary>
        /// The company file is what every lazily created service is built against.
        /// </summary>
        protected InventoryEventLifeCycleVisitor(ICompanyFile cf)
        {
            AppCompanyFile = cf;
        }

        #endregion Constructors

        #region Properties

        protected ICompanyFile AppCompanyFile { get; set; }

        protected ISAPIBusinessEventService BusinessEventService
        {
            get
            {
                return GetCachedService<ISAPIBusinessEventService, ISAPIBusinessEventService>(
                    () => _businessEventService,
                    _value => _businessEventService = _value);
            }
        }

        protected ISAPIInventoryPoolService InventoryPoolService
        {
            get
            {
                return GetCachedService<IInventoryPoolService, ISAPIInventoryPoolService>(
                    () => _InventoryPoolService,
                    _value => _InventoryPoolService = _value);
            }
        }

        protected ISAPIInventoryTransactionService InventoryTransactionService
        {
            get
            {
                return GetCachedService<IInventoryTransactionService, ISAPIInventoryTransactionService>(
                    () => _inventoryTransactionService,
                    _value => _inventoryTransactionService = _value);
            }
        }

        protected ISAPIItemService ItemService
        {
            get
            {
                return GetCachedService<IItemService, ISAPIItemService>(
                    () => _itemService,
                    _value => _itemService = _value);
            }
        }

        protected ISAPIItemRegisterService ItemRegisterService
        {
            get
            {
                return GetCachedService<IItemRegisterService, ISAPIItemRegisterService>(
                    () => _itemRegisterService,
                    _value => _itemRegisterService = _value);
            }
        }

        protected ISAPIPurchaseOrderService PurchaseOrderService
        {
            get
            {
                return GetCachedService<IPurchaseOrderService, ISAPIPurchaseOrderService>(
                    () => _purchaseOrderService,
                    _value => _purchaseOrderService = _value);
            }
        }

        protected ISAPIItemActivityService ItemActivityService
        {
            get
            {
                if (_itemActivityService == null)
                {
                    _itemActivityService = (ISAPIItemActivityService)AppCompanyFile.Application
                        .CreateService<IItemActivityService>(AppCompanyFile);
                }

                return _itemActivityService;
            }
        }

        protected ISAPIJournalService JournalServiceInstance
        {
            get
            {
                if (_journalService == null)
                    _journalService = (ISAPIJournalService) AppCompanyFile.Application.CreateService<IJournalService>(AppCompanyFile);

                return _journalService;
            }
        }

        /// <summary>
        /// Reads the cache through accessor and, if it is null, creates the service as TService,
        /// casts it to TSAPIService and stores it through mutator. Reading through accessor again
        /// returns the stored value. The cast throws InvalidCastException if the created service
        /// does not implement the SAPI interface.
        /// </summary>
        private TSAPIService GetCachedService<TService, TSAPIService>(
            Func<TSAPIService> accessor,
            Action<TSAPIService> mutator)
            where TSAPIService : class, TService
        {
            if (accessor() == null)
            {
                mutator((TSAPIService)AppCompanyFile.Application.CreateService<TService>(AppCompanyFile));
            }

            return accessor();
        }

        #endregion Properties

        #region Override methods

        /// <summary>
        /// Runs in a fixed order: the base insert, then the transactions, then the item history
        /// that uses them, then the activity roll-up. The cast to IBaseInventoryBasedEvent throws
        /// if an inventory event does not implement it.
        /// </summary>
        public sealed override void OnInsertEvent(IDataSession ds, TEventInterface eventToInsert, IList<IJournalTransaction> journalTransactions)
        {
            if (!IsInventoryEvent(eventToInsert))
            {
                return;
            }

            base.OnInsertEvent(ds, eventToInsert, journalTransactions);

            var transactionList = ((IBaseInventoryBasedEvent)eventToInsert).InventoryReversalBusinessEventId.HasValue
                ? ReverseInventoryTransactionsForEvent(ds, eventToInsert, journalTransactions)
                : InsertInventoryTransactionsForEvent(ds, eventToInsert, journalTransactions);

            UpdateItemHistoryForInsertedOrUpdatedEvent(ds, eventToInsert, transactionList);

            ProcessInvTransForHistory(ds, transactionList, EventAction.Insert);
        }

        /// <summary>
        /// Rolls transactions up into item activity; a null list does nothing, and an empty list
        /// makes no service calls.
        /// </summary>
        public virtual void ProcessInvTransForHistory(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> transactionList, EventAction eventAction)
        {
            if (transactionList == null)
            {
                return;
            }

            // Groups transactions by item and day, so each item gets one activity update per date.
            // Count is the summed quantity. TotalAmount is the sum of each line's quantity times
            // its unit amount: two lines of quantity 2 at 5 and 3 at 7 give 10 + 21 = 31.
            var groupList = transactionList.GroupBy(line => new { line.ItemId, line.TransactionDate },
                                            (newKey, lines) => new { Key = newKey, Count = (decimal)lines.Sum(l => l.Quantity), TotalAmount = lines.Sum(l => (decimal)l.Quantity * l.UnitAmount) });

            // One SetItemActivity call per distinct item and transaction date pair produced by the
            // grouping above.
            foreach (var group in groupList)
            {
                ItemActivityService.SetItemActivity(ds, group.Key.ItemId, group.Key.TransactionDate, group.TotalAmount, group.Count, true);
            }
        }

        /// <summary>
        /// Reverses the event's transactions before the history update, so both work on the same
        /// event. The reversal transactions then go through the activity roll-up.
        /// </summary>
        public sealed override void OnDeleteEvent(IDataSession ds, TEventInterface eventToDelete, IList<IJournalTransaction> journalTransactions)
        {
            if (!IsInventoryEvent(eventToDelete))
            {                
                return;
            }

            base.OnDeleteEvent(ds, eventToDelete, journalTransactions);

            var transactionList = DeleteInventoryTransactionsForEvent(ds, eventToDelete, journalTransactions);
            
            UpdateItemHistoryOnDelete(ds, eventToDelete);

            ProcessInvTransForHistory(ds, transactionList, EventAction.Delete);
        }

        /// <summary>
        /// The stored copy of the event is loaded by id because editedEvent already holds the new
        /// values. The inventory check and the history removal both use the stored copy, so history
        /// is removed as it was saved. It is then rebuilt from editedEvent and its new
        /// transactions, which are written into recreatedJournals.
        /// </summary>
        public sealed override void OnUpdateEvent(IDataSession ds, TEventInterface editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals)
        {            
            var grCurrentEvent = (TEventInterface)BusinessEventService.GetEventById(ds, editedEvent.Id);

            if (!IsInventoryEvent(grCurrentEvent))
            {
                return;
            }
            UpdateItemHistoryOnDelete(ds, grCurrentEvent);

            var inventoryTransactions = UpdateInventoryTransactionsForEvent(ds, editedEvent, recreatedJournals);
            
            UpdateItemHistoryForInsertedOrUpdatedEvent(ds, editedEvent, inventoryTransactions);

            ProcessInvTransForHistory(ds, inventoryTransactions, EventAction.Update);
        }

        #endregion Override methods

        /// <summary>
        /// Runs the same transaction step as insert or update, so those methods can add lines to
        /// the journal transactions, and returns the list passed in. The inventory transactions it
        /// produces are discarded, and no history or activity is written.
        /// </summary>
        public override IEnumerable<IJournalTransaction> OnPreviewJournal(
            IDataSession ds,
            TEventInterface eventToInsert,
            IList<IJournalTransaction> journalTransactions)
        {
            if (!IsInventoryEvent(eventToInsert))
            {
                return journalTransactions;
            }

            // A new id selects the insert or reversal path; a saved id selects the update path.
            if (eventToInsert.Id.IsNew())
            {
                if (((IBaseInventoryBasedEvent)eventToInsert).InventoryReversalBusinessEventId.HasValue)
                {
                    ReverseInventoryTransactionsForEvent(ds, eventToInsert, journalTransactions);
                } else
                {
                    InsertInventoryTransactionsForEvent(ds, eventToInsert, journalTransactions);
                }
            } else
            {
                UpdateInventoryTransactionsForEvent(ds, eventToInsert, journalTransactions);
            }

            return journalTransactions;
        }

        #region Item History Handler

        /// <summary>
        /// Both item-history methods return at once unless a subclass overrides this to return
        /// true.
        /// </summary>
        protected virtual bool IsHistoryLineUpdateRequired
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Called once per item with that item's register and lines; does nothing unless
        /// overridden.
        /// </summary>
        protected virtual void EditHistoryForItemFromEventLinesForUpdate(TEventInterface accountingEvent, ISAPIItemRegister itemRegister, ICollection<TEventLineInterface> eventLines, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {

        }

        /// <summary>
        /// Delete counterpart of the update hook, with the same once-per-item call pattern.
        /// </summary>
        protected virtual void EditHistoryForItemFromEventLinesForDelete(TEventInterface accountingEvent, ISAPIItemRegister itemRegister, ICollection<TEventLineInterface> eventLines, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {

        }

        /// <summary>
        /// Groups the event's lines by item and skips lines with no ItemId. It passes each item's
        /// register and lines to the delete hook, then saves every register it touched in one
        /// Update call. No lines with an item means nothing is saved.
        /// </summary>
        private void UpdateItemHistoryOnDelete(IDataSession dataSession, TEventInterface accountingEvent)
        {
            if (!IsHistoryLineUpdateRequired) return;

            var itemRegisters = new Dictionary<int, IItemRegister>();
            // The transactions are those stored for the event's id, not ones passed in by the
            // caller, so they are read before any rewrite on the update path.
            var inventoryTransactions = InventoryTransactionService.GetTransactionsByEventId(dataSession, accountingEvent.Id).ToList();            
            var inventoryBasedEvent = (IInventoryBasedEvent)accountingEvent;

            var itemGroups = inventoryBasedEvent.InventoryEventLines.Where(l => l.ItemId.HasValue)
                    .GroupBy(l => l.ItemId.Value);

            foreach (var group in itemGroups)
            {
                var item = (ISAPIItem)ItemService.GetItemById(dataSession, group.Key);
                var itemRegister = GetOrCreateItemRegisterByItemId(dataSession, itemRegisters, item, inventoryBasedEvent.InventoryDateOccurred);

                // OfType drops lines that are not TEventLineInterface, whereas the insert/update
                // path uses Cast, which throws on them.
                EditHistoryForItemFromEventLinesForDelete(accountingEvent, (ISAPIItemRegister)itemRegister, group.OfType<TEventLineInterface>().ToList(), inventoryTransactions);
            }

            if (itemRegisters.Any())
            {
                ItemRegisterService.Update(dataSession, itemRegisters.Values, true);
            }
        }

        /// <summary>
        /// Looks up the register in the per-call dictionary and fetches or creates it only when
        /// missing. dateOccurred therefore matters only on the first fetch for an item. The
        /// dictionary also collects the registers for the batch update.
        /// </summary>
        private IItemRegister GetOrCreateItemRegisterByItemId(IDataSession dataSession, IDictionary<int, IItemRegister> itemRegisters, ISAPIItem item, DateTime dateOccurred)
        {
            IItemRegister itemRegister;

            if (!itemRegisters.TryGetValue(item.Id, out itemRegister))
            {
                itemRegisters[item.Id] = itemRegister = ItemRegisterService.GetOrCreateNewItem(dataSession, item.Id, dateOccurred);
            }

            return itemRegister;
        }

        /// <summary>
        /// Same flow as the delete variant, but the caller supplies the transactions, typically the
        /// ones just created or updated.
        /// </summary>
        protected void UpdateItemHistoryForInsertedOrUpdatedEvent(IDataSession dataSession, TEventInterface accountingEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            if (!IsHistoryLineUpdateRequired) return;

            var inventoryBasedEvent = (IInventoryBasedEvent)accountingEvent;

            var itemRegisters = new Dictionary<int, IItemRegister>();

            var itemGroups = inventoryBasedEvent.InventoryEventLines.Where(l => l.ItemId.HasValue)
                    .GroupBy(l => l.ItemId.Value);

            foreach (var group in itemGroups)
            {
                var item = (ISAPIItem)ItemService.GetItemById(dataSession, group.Key);
                var itemRegister = GetOrCreateItemRegisterByItemId(dataSession, itemRegisters, item, inventoryBasedEvent.InventoryDateOccurred);

                // Cast throws InvalidCastException if any line in the group is not a
                // TEventLineInterface.
                EditHistoryForItemFromEventLinesForUpdate(accountingEvent, (ISAPIItemRegister)itemRegister, group.Cast<TEventLineInterface>().ToList(), inventoryTransactions);
            }

            if (itemRegisters.Any())
            {
                ItemRegisterService.Update(dataSession, itemRegisters.Values, true);
            }
        }

        #endregion Item History Handler

        #region Private functions

        /// <summary>
        /// Default delete reverses the event's transactions through the service, keyed by the event
        /// id and dated at its InventoryDateOccurred; subclasses may override.
        /// </summary>
        protected virtual IEnumerable<ISAPIInventoryTransaction> DeleteInventoryTransactionsForEvent(IDataSession ds, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions)
        {
            return InventoryTransactionService.ReverseBusinessEventForDelete(ds, ((IBaseInventoryBasedEvent)accountingEvent).InventoryDateOccurred, accountingEvent.Id);
        }

        /// <summary>
        /// A null line throws InventoryTransactionAmountNotSet. A null Amount throws from .Value,
        /// while a null AmountForeign becomes 0.
        /// </summary>
        protected IJournalLine CreateNewJournalLine(IFinanceLine financeLine, bool isCredit)
        {
            if (financeLine != null)
                return CreateNewJournalLine(financeLine.AccountId, financeLine.JobId, financeLine.Description, financeLine.Amount.Value, financeLine.AmountForeign.GetValueOrDefault(), isCredit);

            throw new HuxleyDataException(ExceptionCodes.InventoryTransactionAmountNotSet);
        }

        /// <summary>
        /// A null account throws InventoryTransactionAccountNotSet, so every line that is built has
        /// an account.
        /// </summary>
        protected IJournalLine CreateNewJournalLine(int? accountId, int? jobId, string description, decimal amount, decimal amountForeign, bool isCredit)
        {
            if (accountId.HasValue)
            {
                // Keeps the amount positive by moving it to the other side: -50 as a debit becomes
                // 50 as a credit.
                if (amount < 0)
                {
                    amount = -amount;
                    isCredit = !isCredit;
                }

                // The foreign amount is made positive without changing the side, because the side
                // has already been settled from amount.
                if (amountForeign < 0)
                    amountForeign = -amountForeign;

                return JournalServiceInstance.GetNewJournalLine(accountId.Value, amount, amountForeign, isCredit, jobId, description);
            }

            throw new HuxleyDataException(ExceptionCodes.InventoryTransactionAccountNotSet);
        }

        /// <summary>
        /// Accepts at most one journal transaction; more than one throws NotImplementedException.
        /// The lines are merged into the first one.
        /// </summary>
        protected void AddCostOfGoodSoldJournalLinesToJournalTransaction(IList<IJournalTransaction> journalTransactions, IEnumerable<ISAPIInventoryTransaction> transactionList, bool isSale = false)
        {
            if (journalTransactions.Count > 1)
                throw new NotImplementedException("Don't know how to cope with multiple journal transactions");

            var journalTransaction = journalTransactions.Cast<ISAPIJournalTransaction>().FirstOrDefault();
            var cogsOrSaleJournalLines = CreateCostOfGoodSoldJournalLines(transactionList);

            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, cogsOrSaleJournalLines);
        }

        /// <summary>
        /// Single-transaction variant that lets the caller give job ids for the asset and
        /// cost-of-sales lines; transactions that fail RequireCOGSAdjustment add nothing.
        /// </summary>
        protected virtual void AddCostOfGoodSoldJournalLinesToJournalTransaction(ISAPIJournalTransaction journalTransaction, ISAPIInventoryTransaction inventoryTransaction, int? assestAccountJobId, int? cogsJobId)
        {
            if (!RequireCOGSAdjustment(inventoryTransaction))
                return;

            var adjustmentJournalLines = new List<IJournalLine>();

            // The transaction's total amount, rounded to two places, is used as the line amount
            // for both accounts.
            var cogsUnitAmount = inventoryTransaction.TotalAmount;
            cogsUnitAmount = RoundingUtility.Round(cogsUnitAmount, 2);

            adjustmentJournalLines.AddRange(CreateAssetAndCOGSJournalLines(inventoryTransaction.AssetAccountId, inventoryTransaction.CostOfSalesAccountId, cogsUnitAmount, false, assestAccountJobId, cogsJobId));
            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, adjustmentJournalLines);
        }

        /// <summary>
        /// Builds the asset/cost-of-sales line pairs for each transaction that
        /// RequireCOGSAdjustment accepts; an empty result adds no lines.
        /// </summary>
        private IEnumerable<IJournalLine> CreateCostOfGoodSoldJournalLines(IEnumerable<ISAPIInventoryTransaction> transactionList)
        {
            var journalLinesList = new List<IJournalLine>();

            foreach (var transaction in transactionList.Where(RequireCOGSAdjustment))
            {
                var cogsUnitAmount = transaction.TotalAmount;
                cogsUnitAmount = RoundingUtility.Round(cogsUnitAmount, 2);

                journalLinesList.AddRange(CreateAssetAndCOGSJournalLines(transaction.AssetAccountId, transaction.CostOfSalesAccountId, cogsUnitAmount, false));
            }

            return journalLinesList;
        }

        /// <summary>
        /// ItemPurchased always qualifies. Any other type qualifies only when it is a system COGS
        /// adjustment that has a cost-of-sales account. A sale without that flag, or with the flag
        /// but no account, returns false.
        /// </summary>
        private static bool RequireCOGSAdjustment(IInventoryTransaction transaction)
        {
            if (transaction.InventoryTransactionType != InventoryTransactionTypes.ItemPurchased)
            {
                if (transaction.IsSystemCostOfGoodsSoldAdjustment)
                    return transaction.CostOfSalesAccountId.HasValue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty list for a zero amount. Otherwise it returns two lines of equal size on
        /// opposite sides, so the pair always balances. With isCredit false and 100, the inventory
        /// account is debited 100 and cost of sales credited 100. With -100 the sign flip reverses
        /// both sides. A null account on either side throws.
        /// </summary>
        protected IEnumerable<IJournalLine> CreateAssetAndCOGSJournalLines(
            int? inventoryAccountId,
            int? cogsAccountId,
            decimal amount,
            bool isCredit,
            int? inventoryAccountJobId = null,
            int? cogAccountJobId = null)
        {
            var newJournalLines = new List<IJournalLine>();

            if (amount != 0)
            {
                var journalLine = CreateNewJournalLine(inventoryAccountId, inventoryAccountJobId, string.Empty, amount, 0, isCredit);
                newJournalLines.Add(journalLine);

                // Reuses the variable for the opposite-side cost-of-sales line; both lines get an
                // empty description and a zero foreign amount.
                journalLine = CreateNewJournalLine(cogsAccountId, cogAccountJobId, string.Empty, amount, 0, !isCredit);
                newJournalLines.Add(journalLine);
            }

            return newJournalLines;
        }

        #endregion Private functions
    }
}
