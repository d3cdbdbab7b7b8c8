using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserPreferencesRepository : IRepository<ISAPIUserPreferences>
    {
        /// <summary>
        /// The user's saved preferences, or a new unsaved object for a user who has none.
        /// </summary>
        ISAPIUserPreferences GetPreferences(IUnitOfWork uow, int userId);

        /// <summary>
        /// How many times the user's preferences were saved (0 when never).
        /// </summary>
        long GetPreferenceRowVersion(IUnitOfWork uow, int userId);
    }
}
