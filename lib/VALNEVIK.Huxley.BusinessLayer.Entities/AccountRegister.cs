using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountRegister : EntityBase, ISAPIAccountRegister
    {
        public ISAPIAccountRegister Clone()
        {
            return CloneAs<ISAPIAccountRegister>();
        }
    }
}
