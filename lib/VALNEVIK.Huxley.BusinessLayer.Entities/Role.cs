using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Role : EntityBase, ISAPIRole
    {
        public ISAPIRole Clone()
        {
            return CloneAs<ISAPIRole>();
        }
    }
}
