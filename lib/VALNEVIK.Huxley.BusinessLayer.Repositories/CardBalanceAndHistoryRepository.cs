/*
 * Reads the single balance-and-history record held for a card.
 */
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CardBalanceAndHistoryRepository : RepositoryBase<CardBalanceAndHistory, ISAPICardBalanceAndHistory>, ICardBalanceAndHistoryRepository
    {
        /// <summary>The card's balance and history record (one a card), or null.</summary>
        public ISAPICardBalanceAndHistory GetItemByCardId(IUnitOfWork uow, int cardId)
        {
            // Null when the card has no record; if several match, whichever the query returns
            // first is used.
            return Table(uow).FirstOrDefault(b => b.CardId == cardId);
        }
    }
}
