/*
 * Reads a user's audit entries to find the time of their latest successful login.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class UserAuditRepository : RepositoryBase<UserAudit, ISAPIUserAudit>, IUserAuditRepository
    {
        /// <summary>
        /// When the user last logged in (DateTime.MinValue for a user who never has).
        /// </summary>
        public DateTime GetLastAccessTime(IUnitOfWork uow, int userId)
        {
            // AsEnumerable moves the rest to memory so DefaultIfEmpty can add DateTime.MinValue
            // before Max, since Max over an empty DateTime sequence throws.
            return Table(uow)
                .Where(a => a.UserId == userId && a.AuditEventType == UserAuditEventType.LoginSuccessful)
                .Select(a => a.DateOccurred)
                .AsEnumerable()
                .DefaultIfEmpty(DateTime.MinValue)
                .Max();
        }
    }
}
