/*
 * Kinds of inventory pool, numbered implicitly from zero, so reordering them renumbers them.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public enum InventoryPoolType
    {
        InventoryNegativeSale,
        InventoryPurchaseOrAdjustment,
        InventoryPurchaseOrder,
        KnownCost,
        NegativeInventory,
        NegativeList,
        Period,
        ReceiveItem
    }
}
