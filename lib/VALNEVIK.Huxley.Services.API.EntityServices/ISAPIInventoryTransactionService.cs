/*
 * Extends the inventory transaction service with calls that create, reverse, store and offset
 * inventory transactions for business events. The Create methods take the event, a transaction
 * date, a quantity, amounts and account ids, and most also take an existing list of transactions.
 * Each returns the resulting transactions as an IEnumerable. Reversal comes in three forms: for a
 * reversal, an update and a delete.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIInventoryTransactionService : IIntInventoryTransactionService, ISAPIBusinessObjectService<IInventoryTransaction>
    {
        /// <summary>
        /// Transactions can be fetched by the int id of their event, or by the int id of the
        /// transaction they reverse using the method below.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventId(IDataSession ds, int eventId);

        IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventReversedTransactionId(IDataSession ds, int reversedTransactionId);

        IEnumerable<ISAPIInventoryTransaction> CreateReceiveItemTransaction(IDataSession ds, DateTime transactionDate, ISAPIReceiveItemEvent businessEvent, double quantity, decimal unitAmount, bool isKnownCost, int assetAccountId, int itemId);

        /// <summary>
        /// Overload of the receive call above with a trailing location id. Both forms require the
        /// plain bool isKnownCost.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> CreateReceiveItemTransaction(IDataSession ds, DateTime transactionDate, ISAPIReceiveItemEvent businessEvent, double quantity, decimal unitAmount, bool isKnownCost, int assetAccountId, int itemId, int locationId);

        /// <summary>
        /// Unlike the other Create calls, this one has a nullable cost-of-goods-sold account,
        /// location and itemHasUnchangedQuantity. It also receives an average cost calculator and
        /// the average cost before the update.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> CreateSellItemTransaction(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPISaleEvent businessEvent, double quantity, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int? locationId, ISAPIItemAverageCostCalculator itemCostCalculator, decimal? averageCostBeforeUpdate, bool? itemHasUnchangedQuantity);

        IEnumerable<ISAPIInventoryTransaction> CreateAdjustItemTransaction(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIInventoryAdjustmentEvent businessEvent, double quantity, decimal unitAmount, decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId);

        IEnumerable<ISAPIInventoryTransaction> CreateBuildItemTransaction(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIBuildItemEvent businessEvent, double quantity, decimal unitAmount, decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId);

        IEnumerable<ISAPIInventoryTransaction> CreateBuildItemTransaction(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIBuildItemEvent businessEvent, double quantity, decimal unitAmount, decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId);

        /// <summary>
        /// Takes a sequence of move-item tracks in place of a list of transactions, and both of its
        /// account ids are nullable.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> CreateMoveItemTransaction(IDataSession ds, IEnumerable<ISAPIMoveItemTrack> moveItemFlow, DateTime transactionDate, ISAPIInventoryMoveEvent moveEvent, double quantity, decimal alternativePrice, int? assetAccountId, int? cogsAccountId, int itemId, int locationId);

        /// <summary>
        /// The reversal form takes the event as an IAggregateRoot plus the id of the reversing
        /// event. The update and delete forms below take only a date and the id of the event.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForReversal(IDataSession ds, IAggregateRoot businessEvent, int reversingBusinessEventId);

        IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForUpdate(IDataSession ds, DateTime dateOccurred, int businessEventId);

        IEnumerable<ISAPIInventoryTransaction> ReverseBusinessEventForDelete(IDataSession ds, DateTime dateOccurred, int businessEventId);

        /// <summary>
        /// UpdateBusinessEvent and InsertBusinessEvent each take a single ISAPIInventoryTransaction
        /// and return nothing.
        /// </summary>
        void UpdateBusinessEvent(IDataSession ds, ISAPIInventoryTransaction inventoryTransactions);

        void InsertBusinessEvent(IDataSession ds, ISAPIInventoryTransaction inventoryTransactions);

        IEnumerable<ISAPIInventoryTransaction> CopySystemCogsAdjustment(IDataSession ds, IAggregateRoot businessEvent);

        IEnumerable<ISAPIInventoryTransaction> CreatePurchaseEventTransaction(IDataSession ds, IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList, DateTime transactionDate, ISAPIPurchaseEvent businessEvent, double quantity, decimal unitAmount, decimal totalAmount, int assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId);

        /// <summary>
        /// Takes the transactions to offset along with the average cost calculator, and receives
        /// the accounting event as an IAggregateRoot named accoutingEvent.
        /// </summary>
        IEnumerable<ISAPIInventoryTransaction> OffsetPurchaseEventWithNegativeSale(IDataSession ds, DateTime transactionDate, IAggregateRoot accoutingEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions, ISAPIItemAverageCostCalculator itemCostCalculator);
    }
}
