using System;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>An inventory event (adjustment, build, move, receipt of items) that can be turned into its reversal.</summary>
    public interface IBaseInventoryBasedEvent : VALNEVIK.Huxley.API.Core.IAggregateRoot
    {
        /// <summary>The event this one reverses, whose inventory it takes back; null when it reverses none.</summary>
        int? InventoryReversalBusinessEventId { get; }

        /// <summary>The date the event moves the stock on.</summary>
        DateTime InventoryDateOccurred { get; }

        /// <summary>The event's number.</summary>
        string InventoryEventId { get; }

        /// <summary>The event's category, if any.</summary>
        int? InventoryCategoryId { get; }

        string InventoryMemo { get; }

        void Reverse();
    }
}
