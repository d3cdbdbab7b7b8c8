using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICardRepository : IRepository<ISAPICard>
    {
        bool CardIsType(IDataSession ds, int cardId, CardType cardType);
    }
}
