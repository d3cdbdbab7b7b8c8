/*
 * Declares the service for roles and the entitlements granted to them, on top of the generic IRole
 * business-object service. Roles are addressed by int id in most members.
 */
using VALNEVIK.Huxley.API.Enums;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IRoleService : IBusinessObjectService<IRole>
    {
        /// <summary>
        /// Plural form of GetEntitlementsForRole, taking several role ids in one call.
        /// </summary>
        IEnumerable<IEntitlement> GetEntitlementsForRoles(IEnumerable<int> roles);

        IEnumerable<IEntitlement> GetEntitlementsForRole(int role);

        void UpdateEntitlementsForRole(IEnumerable<IEntitlement> roleEntitlements, int role);

        /// <summary>
        /// Takes the SystemRoleId enum rather than an int id, unlike the other role members.
        /// </summary>
        void ResetRoleEntitlementsToDefault(SystemRoleId roleId);

        IRole CreateRole(string roleName, IEnumerable<IEntitlement> roleEntitlements);

        /// <summary>
        /// Takes a plain int id, while the reset above takes SystemRoleId.
        /// </summary>
        void DeleteCustomRole(int roleId);

        IEnumerable<IUser> GetUsersInRole(int roleId);
    }
}
