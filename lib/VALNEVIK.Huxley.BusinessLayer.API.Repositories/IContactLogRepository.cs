/*
 * Declares the repository of contact log entries for cards: a factory for a card's new entry, and
 * a count and a list of a card's entries.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IContactLogRepository : IRepository<ISAPIContactLog>
    {
        IContactLog GetNewItem(int cardId);

        int GetContactLogCountByCardId(IUnitOfWork uow, int cardId);

        IEnumerable<IContactLog> GetItemsByCardId(IUnitOfWork uow, int cardId);

    }
}
