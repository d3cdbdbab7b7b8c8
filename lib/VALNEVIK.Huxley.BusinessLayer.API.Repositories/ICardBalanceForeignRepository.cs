/*
 * Declares the repository of card balances per currency, keyed by card and currency: a list per
 * card, a plain lookup, a get-or-create, and a factory.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICardBalanceForeignRepository : IRepository<ISAPICardBalanceForeign>
    {
        IEnumerable<ISAPICardBalanceForeign> GetItemByCardId(IUnitOfWork uow, int cardId);

        ISAPICardBalanceForeign GetOrCreateItemByCardIdAndCurrencyId(IUnitOfWork uow, int cardId, int currencyId);

        /// <summary>
        /// Takes the currency id first and the card id second, the reverse of the lookups.
        /// </summary>
        ISAPICardBalanceForeign GetNewItem(int currencyId, int cardId);

        ISAPICardBalanceForeign GetItemByCardIdAndCurrencyId(IUnitOfWork uow, int cardId, int currencyId);

    }
}
