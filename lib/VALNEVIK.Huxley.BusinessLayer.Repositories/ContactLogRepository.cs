/*
 * Creates, counts and lists the contact logs of a single card.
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
    public class ContactLogRepository : RepositoryBase<ContactLog, ISAPIContactLog>, IContactLogRepository
    {
        public IContactLog GetNewItem(int cardId)
        {
            // The new log is tied to the card but not added to any table.
            return new ContactLog { CardId = cardId };
        }

        public int GetContactLogCountByCardId(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Count(l => l.CardId == cardId);
        }

        public IEnumerable<IContactLog> GetItemsByCardId(IUnitOfWork uow, int cardId)
        {
            // Logs come oldest contact first. ToList runs the query now, so a card with no logs
            // gives an empty list.
            return Table(uow).Where(l => l.CardId == cardId).OrderBy(l => l.ContactDate).ToList();
        }
    }
}
