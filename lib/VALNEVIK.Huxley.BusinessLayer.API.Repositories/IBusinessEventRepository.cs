using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IBusinessEventRepository : IRepository<ISAPIBusinessEvent>
    {
        /// <summary>Whether other events are linked to the event (e.g. payments applied to it, or its reversal).</summary>
        bool HasConnectedEvents(IUnitOfWork uow, int businessEventId);
    }
}
