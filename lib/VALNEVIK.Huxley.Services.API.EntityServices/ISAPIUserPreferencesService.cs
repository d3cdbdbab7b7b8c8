/*
 * Exposes the user preferences service under the service-side name, with nothing added.
 */
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIUserPreferencesService : IUserPreferencesService
    {
    }
}
