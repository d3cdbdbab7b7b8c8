namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What moved the units of an inventory transaction.
    /// </summary>
    public enum InventoryTransactionTypes
    {
        Sale = 1,
        Purchase = 2,
        ItemPurchased = 3,
        InventoryAdjustment = 4,
        BuildItem = 5,
        MoveItem = 6
    }
}
