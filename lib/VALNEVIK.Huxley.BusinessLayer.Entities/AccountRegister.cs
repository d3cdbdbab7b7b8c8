using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountRegister : EntityBase, ISAPIAccountRegister
    {
        public int Month { get; set; }

        public int Year { get; set; }

        public int AccountId { get; set; }

        public ISAPIAccountRegister Clone()
        {
            return CloneAs<ISAPIAccountRegister>();
        }
    }
}
