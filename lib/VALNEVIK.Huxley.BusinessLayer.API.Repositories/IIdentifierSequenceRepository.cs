/*
 * Declares the identifier sequence repository, with a factory for new sequence numbers and a
 * lookup of the sequence for an event type.
 */
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IIdentifierSequenceRepository : IRepository<ISAPIIdentifierSequence>
    {
        ISAPISequenceNumber GetNewSequenceNumber();

        ISAPIIdentifierSequence GetItemByEventType(IUnitOfWork uow, IdentifierSequenceEventType eventType);
    }
}
