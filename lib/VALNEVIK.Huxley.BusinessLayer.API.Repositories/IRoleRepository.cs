/*
 * Declares role lookups that map between stored roles and system role ids within a unit of work.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IRoleRepository : IRepository<ISAPIRole>
    {
        /// <summary>
        /// Returns role records, not ids, for a whole set of system role ids at once.
        /// </summary>
        IEnumerable<ISAPIRole> GetRoleIdsBySystemRoleId(IUnitOfWork uow, IEnumerable<SystemRoleId> systemRoleIds);

        /// <summary>
        /// The nullable result allows for a role that has no system role id.
        /// </summary>
        SystemRoleId? GetSystemRoleIdByRoleId(IUnitOfWork uow, int roleId);

        int? GetRoleIdBySystemRole(IUnitOfWork uow, SystemRoleId systemRoleId);
    }
}
