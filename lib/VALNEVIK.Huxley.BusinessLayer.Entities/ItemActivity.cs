using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class ItemActivity : EntityBase, ISAPIItemActivity
    {
        public ISAPIItemActivity Clone()
        {
            return CloneAs<ISAPIItemActivity>();
        }
    }
}
