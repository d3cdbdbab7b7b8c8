/*
 * Records something that happened to one business event: its kind in Type, its text in Content and
 * when it occurred.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBusinessEventLifeTimeEvent : IAggregateRoot
    {
        int Id { get; }

        int BusinessEventId { get; set; }

        string Content { get; set; }

        string Type { get; set; }

        DateTime OccurredAt { get; set; }
    }
}
