/*
 * An inventory pool record: the quantity and actual cost held for one item at one location under a
 * pool type, with a closed flag and a copy typed as its service interface.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryPool : EntityBase, ISAPIInventoryPool
    {
        public int ItemId { get; set; }

        public int LocationId { get; set; }

        public InventoryPoolType PoolType { get; set; }

        public double Quantity { get; set; }

        public decimal ActualCost { get; set; }

        public bool IsClosed { get; set; }

        public ISAPIInventoryPool Clone()
        {
            return CloneAs<ISAPIInventoryPool>();
        }
    }
}
