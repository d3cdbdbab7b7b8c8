using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryPool : EntityBase, ISAPIInventoryPool
    {
        public ISAPIInventoryPool Clone()
        {
            return CloneAs<ISAPIInventoryPool>();
        }
    }
}
