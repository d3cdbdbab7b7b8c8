/*
 * Answers questions across all business events, whatever their kind: whether others connect to
 * one, whether it is of a given kind, and whether a reversal has been applied to it.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>All business events, whatever their kind.</summary>
    public class BusinessEventRepository : BusinessEventRepositoryBase<BusinessEvent, ISAPIBusinessEvent>, IBusinessEventRepository
    {
        public bool HasConnectedEvents(IUnitOfWork uow, int businessEventId)
        {
            // True when any event names this one as its connected event.
            return Table(uow).Any(e => e.ConnectedBusinessEventId == businessEventId);
        }

        public bool IsBusinessEventOfType(IUnitOfWork uow, int businessEventId, BusinessEventOfType businessEventType)
        {
            var businessEvent = Table(uow).FirstOrDefault(e => e.RecordID == businessEventId);
            // A missing event counts as not of the type, so it gives false rather than throwing.
            return businessEvent != null && businessEvent.BusinessEventType == businessEventType;
        }

        public bool HasReversalsApplied(IUnitOfWork uow, int businessEventId)
        {
            // Both conditions are needed: the event must be flagged a reversal and must point back
            // at this id.
            return Table(uow).Any(e => e.IsReversal && e.ReversalBusinessEventId == businessEventId);
        }
    }
}
