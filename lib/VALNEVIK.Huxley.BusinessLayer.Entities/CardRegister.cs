using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardRegister : EntityBase, ISAPICardRegister
    {
        public ISAPICardRegister Clone()
        {
            return CloneAs<ISAPICardRegister>();
        }
    }
}
