using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ItemRegister : EntityBase, ISAPIItemRegister
    {
        public ISAPIItemRegister Clone()
        {
            return CloneAs<ISAPIItemRegister>();
        }
    }
}
