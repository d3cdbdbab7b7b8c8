namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Captures the before-update state of an inventory item.
    /// </summary>
    internal class InventoryItemUpdateDetails
    {
        /// <summary>
        /// Nullable, so null stays distinct from a recorded zero cost.
        /// </summary>
        public decimal? CogsBeforeUpdate { get; set; }
        /// <summary>
        /// Null leaves the quantity comparison unset rather than false.
        /// </summary>
        public bool? ItemHasUnchangedQuantity { get; set; }
    }
}
