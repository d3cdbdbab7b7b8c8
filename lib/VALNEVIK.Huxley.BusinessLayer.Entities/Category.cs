using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Category : EntityBase, ISAPICategory
    {
        public ISAPICategory Clone()
        {
            return CloneAs<ISAPICategory>();
        }
    }
}
