using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The inventory part of an item: where it is received and sold from, its last price.
    /// </summary>
    public interface IInventoriedItem : IDomainObject
    {
        int Id { get; }

        int? DefaultSellLocationId { get; set; }

        int? DefaultReceiveLocationId { get; set; }

    IItemAutoBuild ItemAutoBuild { get; }
    }
}
