using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICalendarEvent : IAggregateRoot
    {
        int Id { get; }
    }
}
