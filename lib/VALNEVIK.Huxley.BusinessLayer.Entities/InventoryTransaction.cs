using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryTransaction : EntityBase, ISAPIInventoryTransaction
    {
        public int ItemId { get; set; }

        public int? LocationId { get; set; }

        public DateTime Date { get; set; }

        public double Quantity { get; set; }

        /// <summary>The value the units add to (or take from) the stock.</summary>
        public decimal Amount { get; set; }

        /// <summary>The date of the transaction (stored as Date).</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DateTime TransactionDate
        {
            get => Date;
            set => Date = value;
        }

        /// <summary>The value of the transaction (stored as Amount).</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal TotalAmount
        {
            get => Amount;
            set => Amount = value;
        }

        public decimal UnitAmount { get; set; }

        public int AssetAccountId { get; set; }

        public int? CostOfSalesAccountId { get; set; }

        public bool IsSystemCostOfGoodsSoldAdjustment { get; set; }

        public InventoryTransactionTypes InventoryTransactionType { get; set; }

        public ISAPIInventoryTransaction Clone()
        {
            return CloneAs<ISAPIInventoryTransaction>();
        }
    }
}
