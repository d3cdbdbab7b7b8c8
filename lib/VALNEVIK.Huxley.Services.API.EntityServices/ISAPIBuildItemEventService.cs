using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service side of the events that build items.</summary>
    public interface ISAPIBuildItemEventService : IBuildItemEventService, ISAPIEventManagementService<IBuildItemEvent>
    {
    }
}
