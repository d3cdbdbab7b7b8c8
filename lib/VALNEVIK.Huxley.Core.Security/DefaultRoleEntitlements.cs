/*
 * Gives each system role its default entitlements: the administrator gets one writable entitlement
 * for every SystemEntitlementId value, and every other role gets none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.Core.Security
{
    /// <summary>
    /// The entitlements that each system role has by default: the administrator may do everything.
    /// </summary>
    public static class DefaultRoleEntitlements
    {
        public static IEnumerable<Entitlement> GetSystemEntitlement(SystemRoleId systemRoleId)
        {
            switch (systemRoleId)
            {
                case SystemRoleId.AdministratorRole:
                    // Each SystemEntitlementId value becomes a writable entitlement, so a value
                    // added to the enum reaches administrators with no change here.
                    return Enum.GetValues(typeof(SystemEntitlementId)).Cast<int>()
                        .Select(e => new Entitlement { SystemEntitlement = e, IsReadOnly = false })
                        .ToList();
                default:
                    return Enumerable.Empty<Entitlement>();
            }
        }
    }
}
