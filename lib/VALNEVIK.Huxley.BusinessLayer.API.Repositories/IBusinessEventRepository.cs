using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IBusinessEventRepository : IRepository<ISAPIBusinessEvent>
    {
        /// <summary>Whether other events are linked to the event (e.g. payments applied to it, or its reversal).</summary>
        bool HasConnectedEvents(IUnitOfWork uow, int businessEventId);

        /// <summary>Whether the event exists and is of the kind.</summary>
        bool IsBusinessEventOfType(IUnitOfWork uow, int businessEventId, BusinessEventOfType businessEventType);

        /// <summary>Whether an event reverses the event.</summary>
        bool HasReversalsApplied(IUnitOfWork uow, int businessEventId);
    }
}
