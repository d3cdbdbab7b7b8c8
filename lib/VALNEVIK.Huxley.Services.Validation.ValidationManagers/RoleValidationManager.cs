/*
 * Binds role validation to a company file and a single rule list, and leaves the checking itself
 * to the generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of RoleRuleCollection on IRole.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IRole))]
    public class RoleValidationManager : ValidationManager<IRole>
    {
        public RoleValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after the base constructor, so the company file is set before the rules are
            // added.
            AddBusinessRules(new RoleRuleCollection().Rules);
        }
    }
}
