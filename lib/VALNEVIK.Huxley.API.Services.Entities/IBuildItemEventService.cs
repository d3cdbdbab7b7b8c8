using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The build item events (items built from their components).
    /// </summary>
    public interface IBuildItemEventService : IEventService<VALNEVIK.Huxley.API.Entities.IBuildItemEvent>
    {
    }
}
