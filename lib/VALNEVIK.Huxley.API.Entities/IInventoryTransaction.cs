using VALNEVIK.Huxley.Services.API.Entities;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IInventoryTransaction : IAggregateRoot
    {
        int ItemId { get; set; }

        DateTime TransactionDate { get; set; }

        /// <summary>The units moved (negative when they leave the stock).</summary>
        double Quantity { get; set; }

        decimal UnitAmount { get; set; }

        /// <summary>The value the units add to (or take from) the stock.</summary>
        decimal TotalAmount { get; set; }

        int AssetAccountId { get; set; }

        int? CostOfSalesAccountId { get; set; }

        /// <summary>A cost-of-sales adjustment the program made (for stock sold below zero and bought later).</summary>
        bool IsSystemCostOfGoodsSoldAdjustment { get; set; }

        InventoryTransactionTypes InventoryTransactionType { get; set; }

        int Id { get; }
    }
}
