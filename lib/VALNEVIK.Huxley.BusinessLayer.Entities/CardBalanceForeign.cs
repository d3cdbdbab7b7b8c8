using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardBalanceForeign : EntityBase, ISAPICardBalanceForeign
    {
        public ISAPICardBalanceForeign Clone()
        {
            return CloneAs<ISAPICardBalanceForeign>();
        }
    }
}
