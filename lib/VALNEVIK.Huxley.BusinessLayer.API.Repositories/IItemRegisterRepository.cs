/*
 * Declares the item register repository, a periodic-value repository keyed by ItemRegisterKey,
 * adding a lookup of all registers for an item in a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IItemRegisterRepository : IPeriodicValueRepository<ISAPIItemRegister, ItemRegisterKey>
    {
        IEnumerable<ISAPIItemRegister> GetItemRegistersByItemId(IUnitOfWork uow, int itemId);

    }
}
