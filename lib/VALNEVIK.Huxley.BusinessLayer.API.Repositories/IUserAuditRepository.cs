/*
 * Declares the user audit repository with one read of a user's last access time.
 */
using System;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserAuditRepository : IRepository<ISAPIUserAudit>
    {
        /// <summary>
        /// Returns a non-nullable DateTime.
        /// </summary>
        DateTime GetLastAccessTime(IUnitOfWork uow, int userId);
    }
}
