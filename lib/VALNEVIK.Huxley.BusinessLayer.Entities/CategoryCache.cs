using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CategoryCache : EntityBase, ISAPICategoryCache
    {
        public ISAPICategoryCache Clone()
        {
            return CloneAs<ISAPICategoryCache>();
        }
    }
}
