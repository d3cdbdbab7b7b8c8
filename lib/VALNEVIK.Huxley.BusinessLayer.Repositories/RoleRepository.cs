/*
 * Maps between role records and the system role ids some of them carry, reading only the needed
 * column where a single value is asked for.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class RoleRepository : RepositoryBase<Role, ISAPIRole>, IRoleRepository
    {
        /// <summary>
        /// The roles that stand for the product's own (system) roles given.
        /// </summary>
        public SystemRoleId? GetSystemRoleIdByRoleId(IUnitOfWork uow, int roleId)
        {
            // Projecting the nullable SystemRoleId before FirstOrDefault gives null both for an
            // unknown role id and for a role that has no system role.
            return Table(uow).Where(r => r.RecordID == roleId).Select(r => r.SystemRoleId).FirstOrDefault();
        }

        public int? GetRoleIdBySystemRole(IUnitOfWork uow, SystemRoleId systemRoleId)
        {
            // The cast to int? makes a missing system role give null instead of 0.
            return Table(uow).Where(r => r.SystemRoleId == systemRoleId).Select(r => (int?)r.RecordID).FirstOrDefault();
        }

        public IEnumerable<ISAPIRole> GetRoleIdsBySystemRoleId(IUnitOfWork uow, IEnumerable<SystemRoleId> systemRoleIds)
        {
            // The ids are made nullable so Contains compares the same type as the nullable
            // SystemRoleId column.
            var ids = systemRoleIds.Cast<SystemRoleId?>().ToList();
            return Table(uow).Where(r => ids.Contains(r.SystemRoleId)).ToList();
        }
    }
}
