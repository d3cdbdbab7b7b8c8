using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ISaleQuoteRepository : IRepository<ISAPISaleQuote>
    {
        /// <summary>The id of the latest quote whose id carries a running number, or null.</summary>
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);
    }
}
