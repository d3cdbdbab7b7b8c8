using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIItem : IItem, ICloneable<ISAPIItem>
    {
        /// <summary>The account an inventoried item is bought into.</summary>
        int? InventoriedAcctId { get; }

        /// <summary>The account a non-inventoried item is bought to.</summary>
        int? BuyAcctId { get; }
    }
}
