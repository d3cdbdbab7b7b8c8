using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountBalance : EntityBase, ISAPIAccountBalance
    {
        public ISAPIAccountBalance Clone()
        {
            return CloneAs<ISAPIAccountBalance>();
        }
    }
}
