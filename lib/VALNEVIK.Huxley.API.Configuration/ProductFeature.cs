namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>
    /// A feature of the product that a service operation needs (the product profile's feature set).
    /// </summary>
    public enum ProductFeature
    {
        EventManagement,
        EventInventoryManagement,
        InventoryItem,
        InventoryManagement,
        LocationsEnabled,
        MultipleItemPrices,
        Purchases
    }
}
