using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryTransaction : EntityBase, ISAPIInventoryTransaction
    {
        public int ItemId { get; set; }

        public InventoryTransactionTypes InventoryTransactionType { get; set; }

        public InventoryEntryType EntryType { get; set; }

        public DateTime TransactionDate { get; set; }

        /// <summary>Units in (positive) or out (negative); none for a revaluation or cost adjustment.</summary>
        public double Quantity { get; set; }

        /// <summary>The cost of a unit; for a revaluation or cost adjustment (no units), the amount itself.</summary>
        public decimal UnitAmount { get; set; }

        public int? AssetAccountId { get; set; }

        public int? CostOfSalesAccountId { get; set; }

        public int? BusinessEventId { get; set; }

        public BusinessEvent BusinessEvent { get; set; }

        public int InventoryPoolId { get; set; }

        public InventoryPool InventoryPool { get; set; }

        public string Memo { get; set; }

        public int? ReversedTransactionId { get; set; }

        [NotMapped]
        public bool IsSystemCostOfGoodsSoldAdjustment => EntryType == InventoryEntryType.CogsAdjustment;

        /// <summary>The value the transaction adds to (or takes from) the stock.</summary>
        [NotMapped]
        public decimal TotalAmount => Quantity == 0 ? UnitAmount : (decimal)Quantity * UnitAmount;

        [NotMapped]
        public ISAPIInventoryPool TransactionInventoryPool => InventoryPool;

        public void SetEvent(IAggregateRoot businessEvent)
        {
            BusinessEvent = (BusinessEvent)businessEvent;
        }

        public ISAPIInventoryTransaction Clone()
        {
            return CloneAs<ISAPIInventoryTransaction>();
        }
    }
}
