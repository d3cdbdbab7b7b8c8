/*
 * Reads a card's foreign-currency balances, one per currency. It can fetch one of them, or fetch
 * it and create it when it is missing, which queues the new row for insert in the unit of work.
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
    public class CardBalanceForeignRepository : RepositoryBase<CardBalanceForeign, ISAPICardBalanceForeign>, ICardBalanceForeignRepository
    {
        public IEnumerable<ISAPICardBalanceForeign> GetItemByCardId(IUnitOfWork uow, int cardId)
        {
            // The query is deferred and runs when enumerated; a card with no foreign balances
            // yields an empty sequence.
            return Table(uow).Where(b => b.CardId == cardId);
        }

        public ISAPICardBalanceForeign GetOrCreateItemByCardIdAndCurrencyId(IUnitOfWork uow, int cardId, int currencyId)
        {
            // The first lookup uses the same key pair as GetItemByCardIdAndCurrencyId.
            var balance = Table(uow).FirstOrDefault(b => b.CardId == cardId && b.ForeignCurrencyId == currencyId);
            if (balance == null)
            {
                balance = new CardBalanceForeign { CardId = cardId, ForeignCurrencyId = currencyId };
                // The new balance is queued for insert and written when the unit of work submits.
                // A second call before that may query again without seeing it.
                Table(uow).InsertOnSubmit(balance);
            }
            return balance;
        }

        public ISAPICardBalanceForeign GetNewItem(int currencyId, int cardId)
        {
            // The argument order differs from the other methods (currency, then card); the item is
            // not inserted.
            return new CardBalanceForeign { CardId = cardId, ForeignCurrencyId = currencyId };
        }
    

        public ISAPICardBalanceForeign GetItemByCardIdAndCurrencyId(IUnitOfWork uow, int cardId, int currencyId)
        {
            // Null when the card has no balance in that currency; nothing is created.
            return Table(uow).FirstOrDefault(b => b.CardId == cardId && b.ForeignCurrencyId == currencyId);
        }
    }
}
