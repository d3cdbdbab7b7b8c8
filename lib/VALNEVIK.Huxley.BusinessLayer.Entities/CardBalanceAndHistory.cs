using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardBalanceAndHistory : EntityBase, ISAPICardBalanceAndHistory
    {
        public ISAPICardBalanceAndHistory Clone()
        {
            return CloneAs<ISAPICardBalanceAndHistory>();
        }
    }
}
