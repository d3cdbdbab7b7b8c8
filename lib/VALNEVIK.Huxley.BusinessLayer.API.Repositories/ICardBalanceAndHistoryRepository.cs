/*
 * Declares the repository of card balance-and-history records, each read by card id within a unit
 * of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICardBalanceAndHistoryRepository : IRepository<ISAPICardBalanceAndHistory>
    {
        ISAPICardBalanceAndHistory GetItemByCardId(IUnitOfWork uow, int cardId);
    }
}
