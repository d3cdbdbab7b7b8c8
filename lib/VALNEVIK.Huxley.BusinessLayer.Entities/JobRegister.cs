using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobRegister : EntityBase, ISAPIJobRegister
    {
        public ISAPIJobRegister Clone()
        {
            return CloneAs<ISAPIJobRegister>();
        }
    }
}
