using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class JobCache : EntityBase, ISAPIJobCache
    {
        public ISAPIJobCache Clone()
        {
            return CloneAs<ISAPIJobCache>();
        }
    }
}
