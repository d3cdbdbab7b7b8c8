/*
 * Rules for roles: names must be unique regardless of case, and the IsSystem flag decides whether
 * SystemRoleId must hold a defined SystemRoleId value or must be null.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class RoleValidation 
    {
        /// <summary>
        /// Loads all roles, leaves out the one with this role's Id so re-saving it passes, and
        /// fails with RoleNameDuplicate if another role's name matches ignoring case under
        /// invariant culture, e.g. 'Admin' against 'admin'.
        /// </summary>
        public static bool NameMustBeUnique(object businessObject, BusinessRuleArgs args)
        {
            var role = (IRole) businessObject;
            var existingRoles = args.CompanyFile.Application.CreateService<IRoleService>(args.CompanyFile).GetAllItems().Where(r => r.Id != role.Id);

            if (existingRoles.Any(r => r.Name.Equals(role.Name, StringComparison.InvariantCultureIgnoreCase)))
            {
                args.Result.Code = ValidationCodes.RoleNameDuplicate;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A system role fails with SystemRoleIdInvalid when SystemRoleId is null or not a defined
        /// member of the SystemRoleId enum; non-system roles pass.
        /// </summary>
        public static bool SystemRoleMustHaveSystemRoleId(object businessObject, BusinessRuleArgs e)
        {
            var role = (IRole) businessObject;

            if (role.IsSystem)
            {
                if (!role.SystemRoleId.HasValue ||
                    !Enum.IsDefined(typeof (SystemRoleId), role.SystemRoleId.Value))
                {
                    e.Result.Code = ValidationCodes.SystemRoleIdInvalid;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mirror rule: a non-system role carrying any SystemRoleId fails with
        /// CannotChangeSystemRoleId.
        /// </summary>
        public static bool NonSystemRoleMustNotHaveSystemRoleId(object businessObject, BusinessRuleArgs e)
        {
            var role = (IRole) businessObject;

            if (!role.IsSystem)
            {
                if (role.SystemRoleId != null)
                {
                    e.Result.Code = ValidationCodes.CannotChangeSystemRoleId;
                    return false;
                }
            }

            return true;
        }
    }
}
