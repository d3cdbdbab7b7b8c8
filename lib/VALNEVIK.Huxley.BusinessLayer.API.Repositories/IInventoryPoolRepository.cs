using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IInventoryPoolRepository : IRepository<ISAPIInventoryPool>
    {
        /// <summary>The units of the item in stock, at every location.</summary>
        decimal GetQuantityOnHandByItem(IDataSession ds, int itemId);

        /// <summary>The value of the item's stock: the total of its inventory transactions.</summary>
        decimal GetCurrentValueByItemId(IDataSession ds, int itemId);

    }
}
