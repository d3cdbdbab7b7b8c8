using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The other half of ItemRegisterService: the registers of an item, read in a data session.
    /// </summary>
    public partial class ItemRegisterService
    {
        public IEnumerable<IItemRegister> GetItemRegisterByItemId(IDataSession ds, int itemId)
        {
            Authorize();
            return ((IItemRegisterRepository)Repository).GetItemRegistersByItemId((IUnitOfWork)ds, itemId).Cast<IItemRegister>().ToList();
        }

        /// <summary>The registers of an item, as the item's delete reads them.</summary>
        public IEnumerable<IItemRegister> GetItemsByItemId(IDataSession ds, int itemId)
        {
            return GetItemRegisterByItemId(ds, itemId);
        }
    }
}
