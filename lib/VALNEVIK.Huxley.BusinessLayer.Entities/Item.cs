using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Item : EntityBase, ISAPIItem, IInventoriedItem
    {
        public bool IsSold { get; set; }

        public bool IsPurchased { get; set; }

        public ISAPIItem Clone()
        {
            return CloneAs<ISAPIItem>();
        }

        public bool IsInventoried { get; set; }

        public int? DefaultSellLocationId { get; set; }

        /// <summary>
        /// An inventoried item keeps its inventory settings on itself.
        /// </summary>
        IInventoriedItem ISAPIItem.InventoriedItem => IsInventoried ? this : null;
    }
}
