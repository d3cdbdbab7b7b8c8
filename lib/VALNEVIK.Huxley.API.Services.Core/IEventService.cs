using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>The services of the business events of one kind.</summary>
    public interface IEventService<TIEvent> : IBusinessObjectService<TIEvent>
        where TIEvent : class, IBusinessEventBase
    {
    }
}
