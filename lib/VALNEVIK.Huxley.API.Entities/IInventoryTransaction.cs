using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Units of an item moved in or out of a pool by a business event, at a unit amount, posted between the
    /// item's asset account and its cost of sales account.
    /// </summary>
    public interface IInventoryTransaction : IAggregateRoot
    {
        int Id { get; }

        int ItemId { get; set; }

        InventoryTransactionTypes InventoryTransactionType { get; set; }

        InventoryEntryType EntryType { get; set; }

        DateTime TransactionDate { get; set; }

        /// <summary>The units moved (negative when they leave the stock).</summary>
        double Quantity { get; set; }

        decimal UnitAmount { get; set; }

        /// <summary>The value the units add to (or take from) the stock.</summary>
        decimal TotalAmount { get; }

        int? AssetAccountId { get; set; }

        int? CostOfSalesAccountId { get; set; }

        int? BusinessEventId { get; set; }

        int InventoryPoolId { get; set; }

        string Memo { get; set; }

        int? ReversedTransactionId { get; set; }

        /// <summary>A cost-of-sales adjustment the program made (for stock sold below zero and bought later).</summary>
        bool IsSystemCostOfGoodsSoldAdjustment { get; }
    }
}
