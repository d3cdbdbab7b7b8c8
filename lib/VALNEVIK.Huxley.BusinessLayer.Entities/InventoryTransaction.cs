using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryTransaction : EntityBase, ISAPIInventoryTransaction
    {
        public ISAPIInventoryTransaction Clone()
        {
            return CloneAs<ISAPIInventoryTransaction>();
        }
    }
}
