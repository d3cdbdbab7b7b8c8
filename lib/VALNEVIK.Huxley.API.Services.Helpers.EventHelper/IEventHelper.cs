using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Helpers.EventHelper
{
    /// <summary>Finds a business event by id whatever its kind.</summary>
    public interface IEventHelper : IService
    {
        IBusinessEventBase GetBusinessEvent(int businessEventId);
    }
}
