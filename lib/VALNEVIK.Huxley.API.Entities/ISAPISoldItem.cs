namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The selling part of an item as the services see it: the item it belongs to and the selling unit it was read with.
    /// </summary>
    public interface ISAPISoldItem : ISoldItem
    {
        int ItemId { get; }

        bool IsNew { get; }

        string TrackedSellingUnitOfMeasure { get; }

        double? TrackedNumberItemsPerSellingUnit { get; }
    }
}
