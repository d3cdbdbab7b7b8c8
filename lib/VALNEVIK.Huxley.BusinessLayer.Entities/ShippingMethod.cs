using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ShippingMethod : EntityBase, ISAPIShippingMethod
    {
        public string Description { get; set; }

        public ISAPIShippingMethod Clone()
        {
            return CloneAs<ISAPIShippingMethod>();
        }
    }
}
