// Stands in for the online event bus's event envelope: what happened, to which partition, with its payload.
using System;

namespace VALNEVIK.Huxley.Utilities.EventEmitter
{
    public class EventDetails<T> : IEvent<T>
    {
        public string Type { get; set; }

        public string TriggeredBy { get; set; }

        public string PartitionKey { get; set; }

        public T Payload { get; set; }

        public string EventId { get; set; }

        public DateTime SentAt { get; set; }
    }
}
