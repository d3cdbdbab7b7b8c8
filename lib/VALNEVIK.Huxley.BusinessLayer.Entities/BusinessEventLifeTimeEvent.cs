/*
 * Holds one entry in a business event's life history: the event id, a type string, its content and
 * when it occurred; Clone returns a copy through CloneAs.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class BusinessEventLifeTimeEvent : EntityBase, ISAPIBusinessEventLifeTimeEvent
    {
        public int BusinessEventId { get; set; }

        public string Content { get; set; }

        public string Type { get; set; }

        public DateTime OccurredAt { get; set; }

        public ISAPIBusinessEventLifeTimeEvent Clone()
        {
            return CloneAs<ISAPIBusinessEventLifeTimeEvent>();
        }
    }
}
