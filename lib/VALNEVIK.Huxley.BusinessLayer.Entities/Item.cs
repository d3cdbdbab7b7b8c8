using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Item : EntityBase, ISAPIItem
    {
        public bool IsSold { get; set; }

        public bool IsPurchased { get; set; }

        public ISAPIItem Clone()
        {
            return CloneAs<ISAPIItem>();
        }
    }
}
