/*
 * Gets preferences by user id and sets them, and reports the current user's preference version as
 * a ulong.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface IUserPreferencesService : IService, IValidator
    {
        IUserPreferences GetPreferences(int userId);

        ulong GetCurrentUserPreferenceVersion();

        void SetPreferences(IUserPreferences userPreferences);
    }
}
