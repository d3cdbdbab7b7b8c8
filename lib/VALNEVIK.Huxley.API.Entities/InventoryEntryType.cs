namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What an inventory transaction records: units moved, a cost of goods sold adjustment, or units sold.
    /// </summary>
    public enum InventoryEntryType
    {
        Normal = 0,
        CogsAdjustment = 1,
        Sold = 2
    }
}
