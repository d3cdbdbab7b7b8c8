/*
 * Reads and stores per-user preferences with a row version. Insert starts a new row at version 1.
 * Attach sets the version to the stored one plus one before marking the row updated on the data
 * context.
 */
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class UserPreferencesRepository : RepositoryBase<UserPreferences, ISAPIUserPreferences>, IUserPreferencesRepository, IRepository<ISAPIUserPreferences>
    {
        public ISAPIUserPreferences GetPreferences(IUnitOfWork uow, int userId)
        {
            // A user with no saved row gets a fresh, unsaved UserPreferences for that user, so
            // this method never returns null.
            return Table(uow).FirstOrDefault(p => p.UserId == userId) ?? new UserPreferences { UserId = userId };
        }

        public long GetPreferenceRowVersion(IUnitOfWork uow, int userId)
        {
            // Returns 0 when the user has no saved row, because FirstOrDefault on a long gives its
            // default.
            return Table(uow).Where(p => p.UserId == userId).Select(p => p.RowVersion).FirstOrDefault();
        }

        public new void Insert(IUnitOfWork uow, ISAPIUserPreferences item)
        {
            ((UserPreferences)item).RowVersion = 1;
            // RowVersion is set before the base insert, so the new row is written with version 1.
            base.Insert(uow, item);
        }

        /// <summary>
        /// Attaching saved preferences marks them changed (a new row version), so SubmitChanges writes them.
        /// </summary>
        public new void Attach(IUnitOfWork uow, ISAPIUserPreferences item)
        {
            var preferences = (UserPreferences)item;
            // For example, a stored version of 4 becomes 5; a RecordID with no stored row reads 0
            // and gets 1.
            preferences.RowVersion = Table(uow).Where(p => p.RecordID == preferences.RecordID).Select(p => p.RowVersion).FirstOrDefault() + 1;
            ((HuxleyDataContext)uow).Update(preferences);
        }
    }
}
