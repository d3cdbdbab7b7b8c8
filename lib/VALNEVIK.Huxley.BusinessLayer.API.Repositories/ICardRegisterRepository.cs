using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICardRegisterRepository : IPeriodicValueRepository<ISAPICardRegister, CardRegisterKey>
    {
        /// <summary>A new, unsaved register of the key's card and month.</summary>
        ISAPICardRegister GetNewItem(CardRegisterKey key);

        IEnumerable<ISAPICardRegister> GetItemByCardId(IUnitOfWork uow, int cardId);

        /// <summary>The stored registers of the keys, read at once (keys with none give nothing).</summary>
        IEnumerable<ICardRegister> TryGetItemsBulk(ICompanyFile companyFile, IList<CardRegisterKey> keys);
    }
}
