using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Account : EntityBase, ISAPIAccount
    {
        public ISAPIAccount Clone()
        {
            return CloneAs<ISAPIAccount>();
        }
    }
}
