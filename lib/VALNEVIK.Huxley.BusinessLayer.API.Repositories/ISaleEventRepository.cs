using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ISaleEventRepository : IRepository<ISAPISaleEvent>
    {
        /// <summary>The id of the latest sale whose id carries a running number, or null.</summary>
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);
    }
}
