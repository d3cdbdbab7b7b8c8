namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>What moved the stock of an inventory transaction.</summary>
    public enum InventoryTransactionTypes
    {
        Purchase,
        Sale,
        InventoryAdjustment,
        BuildItem,
        MoveItem,
        ItemPurchased = Purchase
    }
}
