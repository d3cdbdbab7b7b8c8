/*
 * Reads the identifier sequence of an event type together with its sequence number, and makes new
 * sequence numbers.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class IdentifierSequenceRepository : RepositoryBase<IdentifierSequence, ISAPIIdentifierSequence>, IIdentifierSequenceRepository
    {
        public ISAPISequenceNumber GetNewSequenceNumber()
        {
            // The sequence number is new and unsaved.
            return new SequenceNumber();
        }

        public ISAPIIdentifierSequence GetItemByEventType(IUnitOfWork uow, IdentifierSequenceEventType eventType)
        {
            // Include loads the sequence number in the same query; the result is null when the
            // type has no sequence.
            return Table(uow).Include(s => s.SequenceNumber).FirstOrDefault(s => s.SequenceType == eventType);
        }
    }
}
