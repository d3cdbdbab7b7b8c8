using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIPurchasedItem : IPurchasedItem
    {
        int ItemId { get; }

    bool IsNew { get; }

    /// <summary>The number of items per buying unit as read.</summary>
    double? TrackedNumberItemsPerBuyingUnit { get; }

    /// <summary>The buying unit of measure as read.</summary>
    string TrackedBuyingUnitOfMeasure { get; }
    }
}
