using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ShippingMethod : EntityBase, ISAPIShippingMethod
    {
        public ISAPIShippingMethod Clone()
        {
            return CloneAs<ISAPIShippingMethod>();
        }
    }
}
