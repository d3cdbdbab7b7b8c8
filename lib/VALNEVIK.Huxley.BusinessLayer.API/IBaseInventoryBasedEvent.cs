namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>An inventory event (adjustment, build, move, receipt of items) that can be turned into its reversal.</summary>
    public interface IBaseInventoryBasedEvent : VALNEVIK.Huxley.API.Core.IAggregateRoot
    {
        /// <summary>The date the event moves the units on.</summary>
        System.DateTime InventoryDateOccurred { get; }

        void Reverse();
    }
}
