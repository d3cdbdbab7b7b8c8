/*
 * Finds the UserData row of a user, the row the password code reads and writes.
 */
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class UserDataRepository : RepositoryBase<UserData, ISAPIUserData>, IUserDataRepository
    {
        public ISAPIUserData GetByUserId(IUnitOfWork uow, int userId)
        {
            // FirstOrDefault gives null when the user has no row, and the first row found if there
            // are several.
            return Table(uow).FirstOrDefault(d => d.UserId == userId);
        }
    }
}
