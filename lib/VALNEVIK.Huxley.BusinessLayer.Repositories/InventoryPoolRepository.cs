using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class InventoryPoolRepository : RepositoryBase<InventoryPool, ISAPIInventoryPool>, IInventoryPoolRepository
    {
        public decimal GetQuantityOnHandByItem(IDataSession ds, int itemId)
        {
            return (decimal)Table(ds).Where(p => p.ItemId == itemId).Select(p => p.Quantity).AsEnumerable().Sum();
        }

        public decimal GetCurrentValueByItemId(IDataSession ds, int itemId)
        {
            return ((DataAccessLayer.HuxleyDataContext)ds).GetTable<InventoryTransaction>()
                .Where(t => t.ItemId == itemId).Select(t => t.Amount).AsEnumerable().Sum();
        }
    }
}
