/*
 * Finds a price level by its index and makes new, unsaved price levels that carry a given index.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class PriceLevelRepository : RepositoryBase<PriceLevel, ISAPIPriceLevel>, IPriceLevelRepository
    {
        public IPriceLevel GetPriceLevelByIndex(IDataSession ds, int index)
        {
            // Null when no level has that index.
            return Table(ds).FirstOrDefault(p => p.Index == index);
        }

        public IPriceLevel GetNewItem(short levelIndex)
        {
            // The level is only built; nothing attaches it to a session here.
            return new PriceLevel { Index = levelIndex };
        }
    }
}
