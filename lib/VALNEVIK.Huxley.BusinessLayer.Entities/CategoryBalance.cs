using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CategoryBalance : EntityBase, ISAPICategoryBalance
    {
        public ISAPICategoryBalance Clone()
        {
            return CloneAs<ISAPICategoryBalance>();
        }
    }
}
