using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class UserPreferencesRepository : RepositoryBase<UserPreferences, ISAPIUserPreferences>, IUserPreferencesRepository
    {
        /// <summary>
        /// The user's saved preferences, or new ones for a user who has none.
        /// </summary>
        public ISAPIUserPreferences GetPreferences(IUnitOfWork uow, int userId)
        {
            return Table(uow).FirstOrDefault(p => p.UserId == userId) ?? new UserPreferences { UserId = userId };
        }
    }
}
