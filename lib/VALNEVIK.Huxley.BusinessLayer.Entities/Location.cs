using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Location : EntityBase, ISAPILocation
    {
        public ISAPILocation Clone()
        {
            return CloneAs<ISAPILocation>();
        }
    }
}
