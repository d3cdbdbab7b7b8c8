using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBusinessEventLifeTimeEvent : IAggregateRoot
    {
        int Id { get; }
    }
}
