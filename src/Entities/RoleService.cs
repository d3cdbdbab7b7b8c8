/*
 * Manages roles and the entitlements attached to them, where each role's entitlements are stored
 * as delta rows against a default set taken from its system role. Rows with DeltaToggle true add
 * an entitlement, and rows with DeltaToggle false remove one. GetEntitlementsForRole applies the
 * stored deltas to the defaults through EntitlementDeltaCalculator. UpdateEntitlementsForRole
 * works the other way: it derives a delta from the defaults and reconciles it with the rows
 * already stored. Creating and deleting a role each run inside a HuxleyTransactionScope and submit
 * changes in two rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Core.Security;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using Role = VALNEVIK.Huxley.BusinessLayer.Entities.Role;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IRoleService), ProductCode.VALNEVIK_ANY, ComplianceRegion.Any)]
    [EndpointContract(typeof(IRoleService))]
    public class RoleService : BusinessObjectService<IRole, ISAPIRole>, ISAPIRoleService, IRoleService
    {
        /// <summary>
        /// Casts the base repository on every access, so an InvalidCastException is thrown if the
        /// configured repository is not an IRoleRepository.
        /// </summary>
        private IRoleRepository RoleRepository => (IRoleRepository)Repository;

        public RoleService(ICompanyFile cf)
            : base(cf) {}

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds,
            IRole itemToDelete)
        {
            var results = new List<IValidationResult>();
            // System roles gain a RoleCannotDeleteSystemRole result, which follows any results
            // from the base validation.
            if (itemToDelete.IsSystem)
            {
                results.Add(new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.RoleCannotDeleteSystemRole
                });
            }
            return base.PerformDeleteValidation(ds, itemToDelete)
                .Concat(results);
        }

        /// <summary>
        /// Each role id goes through GetEntitlementsForRole, which opens its own unit of work.
        /// Duplicates across roles are collapsed by the set using IEntitlement equality. An empty
        /// input yields an empty list.
        /// </summary>
        public IEnumerable<IEntitlement> GetEntitlementsForRoles(IEnumerable<int> roles)
        {
            var entitlements = new HashSet<IEntitlement>();
            var roleEntitlements = roles.Select(GetEntitlementsForRole);
            foreach (var roleEntitlement in roleEntitlements)
            {
                entitlements.UnionWith(roleEntitlement);
            }
            return entitlements.ToListWithCheck();
        }

        public IEnumerable<IEntitlement> GetEntitlementsForRole(int role)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: true))
            {
                var entitlementResults = uow.GetTable<RoleEntitlement>()
                    .Where(entDelta => entDelta.RoleId == role)
                    .ToList();

                // This filter runs in memory after the query. It drops rows whose EntitlementId is
                // not a defined SystemEntitlementId value, so those rows never reach the delta.
                entitlementResults = entitlementResults
                    .Where(x => EntitlementIsDefined(x.EntitlementId))
                    .ToList();

                // Adds keep IsReadOnly from the stored row, while Removes carry only the
                // SystemEntitlement.
                var entitlementsDelta = new EntitlementDelta
                {
                    Adds = entitlementResults.Where(p => p.DeltaToggle)
                        .Select(x => new Entitlement { SystemEntitlement = x.SystemEntitlement, IsReadOnly = x.IsReadOnly })
                        .Cast<IEntitlement>()
                        .ToArray(),

                    Removes = entitlementResults
                        .Where(p => !p.DeltaToggle)
                        .Select(x => x.SystemEntitlement)
                        .ToArray()
                };

                var calculator = new EntitlementDeltaCalculator();
                // A role that has no system role gets empty defaults, so only its addition rows
                // contribute to the result.
                var systemEntitlements = GetSystemEntitlements(uow, role);
                return calculator.ApplyDeltaToDefaults(systemEntitlements, entitlementsDelta).ToList();
            }
        }

        public void UpdateEntitlementsForRole(IEnumerable<IEntitlement> roleEntitlements, int role)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: false))
            {
                var systemEntitlements = GetSystemEntitlements(uow, role);

                var calculator = new EntitlementDeltaCalculator();
                // The desired set is turned back into additions and removals relative to the same
                // defaults that GetEntitlementsForRole reads from.
                var delta = calculator.GetDeltaFromDefaults(systemEntitlements, roleEntitlements);

                var addItems = delta.Adds.Select(entitlementAdd => new RoleEntitlement
                {
                    SystemEntitlement = entitlementAdd.SystemEntitlement,
                    IsReadOnly = entitlementAdd.IsReadOnly,
                    DeltaToggle = true,
                    RoleId = role
                });
                var removeItems = delta.Removes.Select(entitlementRemove => new RoleEntitlement
                {
                    SystemEntitlement = entitlementRemove,
                    IsReadOnly = false,
                    DeltaToggle = false,
                    RoleId = role
                });

                // This is materialized because it is scanned once per existing row in the loop
                // below and again when entitlementsToAdd is enumerated.
                var finalEntitlements = addItems.Union(removeItems).ToArray();

                var entitlementTable = uow.GetTable<RoleEntitlement>();

                var existingEntitlements = entitlementTable
                    .Where(entDelta => entDelta.RoleId == role)
                    .ToArray();

                // This is deferred until InsertAllOnSubmit and is matched by EntitlementId. For
                // example, with stored ids 1 and 2 and final ids 2 and 3, only id 3 is inserted.
                var entitlementsToAdd = finalEntitlements.Where(roleEntitlement => existingEntitlements.All(p => p.EntitlementId != roleEntitlement.EntitlementId));
                var entitlementsToDelete = new List<RoleEntitlement>();

                // In the same example, id 1 is deleted. Id 2 keeps its loaded row, and that row's
                // DeltaToggle and IsReadOnly are overwritten only when IsSameAs reports a
                // difference.
                foreach (var existingEntry in existingEntitlements)
                {
                    var match = finalEntitlements.FirstOrDefault(p => p.EntitlementId == existingEntry.EntitlementId);
                    if (match == null)
                    {
                        entitlementsToDelete.Add(existingEntry);
                    }
                    else if (!RoleEntitlement.IsSameAs(match, existingEntry))
                    {
                        existingEntry.DeltaToggle = match.DeltaToggle;
                        existingEntry.IsReadOnly = match.IsReadOnly;
                    }
                }

                entitlementTable.InsertAllOnSubmit(entitlementsToAdd);
                entitlementTable.DeleteAllOnSubmit(entitlementsToDelete);
                // Inserts, deletes and in-place updates all go through this single submit.
                uow.SubmitChanges();
            }
        }

        public void ResetRoleEntitlementsToDefault(SystemRoleId roleId)
        {
            // Rejects ids that are not defined members of SystemRoleId, such as an integer cast to
            // the enum.
            if (!Enum.IsDefined(typeof(SystemRoleId), roleId))
            {
                throw new HuxleyValidationException(new[]
                {
                    new ValidationResult(ValidationCodes.RoleCannotDeleteCustomRole, Severity.Error)
                },"Only system roles can be reset to default entitlements.");
            }

            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: false))
            {
                var roleIdOrNull = RoleRepository.GetRoleIdBySystemRole(uow, roleId);

                // If no role maps to the system role, the method returns without doing anything
                // and raises no error.
                if (roleIdOrNull == null)
                {
                    return;
                }

                var entitlementTable = uow.GetTable<RoleEntitlement>();

                var entries = entitlementTable
                    .Where(entDelta => entDelta.RoleId == roleIdOrNull.Value)
                    .ToArray();

                // Removing every delta row means the role will read back as exactly its system
                // defaults.
                entitlementTable.DeleteAllOnSubmit(entries);
                uow.SubmitChanges();
            }
        }

        public IRole CreateRole(string roleName, IEnumerable<IEntitlement> roleEntitlements)
        {
            using (var ts = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: false))
            {
                // The role is submitted on its own first, and role.Id is read from it after this
                // submit.
                var role = InsertItem(uow, new Role {Name = roleName});
                uow.SubmitChanges();

                // Every supplied entitlement is stored as an addition row, whatever defaults the
                // role may have.
                var roleEntitlementsToInsert = roleEntitlements.Select(x => new RoleEntitlement
                {
                    DeltaToggle = true,
                    SystemEntitlement = x.SystemEntitlement,
                    IsReadOnly = x.IsReadOnly,
                    RoleId = role.Id
                });

                uow.GetTable<RoleEntitlement>().InsertAllOnSubmit(roleEntitlementsToInsert);

                uow.SubmitChanges();
                // Complete is reached only after both submits have succeeded.
                ts.Complete();

                return role;
            }
        }

        public void DeleteCustomRole(int roleId)
        {
            using (var ts = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: false))
            {
                var roleTable = uow.GetTable<Role>();
                var entitlementTable = uow.GetTable<RoleEntitlement>();
                var userRoleTable = uow.GetTable<UserRole>();

                // Single throws if no role, or more than one role, has this RecordID.
                var role = roleTable.Single(r => r.RecordID == roleId);

                var validationResults = PerformDeleteValidation(uow, role).ToList();
                // Any validation result aborts the deletion, including results that come from the
                // base class, and the thrown message always mentions system roles.
                if (validationResults.Any())
                {
                    throw new HuxleyValidationException(validationResults,"You cannot delete a system role.");
                }

                var roleEntitlements = entitlementTable
                    .Where(ent => ent.RoleId == roleId)
                    .ToList();

                entitlementTable.DeleteAllOnSubmit(roleEntitlements);

                var userRoles = userRoleTable
                    .Where(ur => ur.RoleId == roleId)
                    .ToList();

                userRoleTable.DeleteAllOnSubmit(userRoles);

                // Entitlement and user-role rows are submitted in their own round before the role
                // row is deleted, and this order is kept.
                uow.SubmitChanges();

                roleTable.DeleteOnSubmit(role);

                uow.SubmitChanges();
                ts.Complete();
            }
        }

        public IEnumerable<IUser> GetUsersInRole(int roleId)
        {
            // ToList runs the query before the unit of work is disposed. Returning the deferred
            // query instead would run it after disposal.
            using (var uow = CompanyFile.GetNewUnitOfWork(readOnly: false))
            {
                return uow.GetTable<UserRole>()
                    .Where(ur => ur.RoleId == roleId)
                    .Select(ur => ur.User)
                    .ToList();
            }
        }

        private static bool EntitlementIsDefined(int entitlementId)
        {
            // The int is checked against the defined SystemEntitlementId values.
            return Enum.IsDefined(typeof(SystemEntitlementId), entitlementId);
        }

        private IEnumerable<Entitlement> GetSystemEntitlements(IUnitOfWork uow, int roleId)
        {
            // The repository gives the system role for this role id, or null if there is none.
            var  systemRole = RoleRepository.GetSystemRoleIdByRoleId(uow,roleId);

            if (systemRole == null) return Enumerable.Empty<Entitlement>();

            return DefaultRoleEntitlements.GetSystemEntitlement(systemRole.Value);
        }
    }
}
