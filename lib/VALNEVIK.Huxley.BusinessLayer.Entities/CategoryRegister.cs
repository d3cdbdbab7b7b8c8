using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CategoryRegister : EntityBase, ISAPICategoryRegister
    {
        public ISAPICategoryRegister Clone()
        {
            return CloneAs<ISAPICategoryRegister>();
        }
    }
}
