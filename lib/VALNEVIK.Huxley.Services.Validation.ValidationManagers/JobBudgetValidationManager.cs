/*
 * Validates job budgets by adding one rule collection's rules when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of JobBudgetRuleCollection on IJobBudget.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IJobBudget))]
    public class JobBudgetValidationManager : ValidationManager<IJobBudget>
    {
        /// <summary>
        /// companyFile goes unchanged to the base constructor, which runs first.
        /// </summary>
        public JobBudgetValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The parameterless rule collection is created fresh for each manager and is not
            // stored.
            AddBusinessRules(new JobBudgetRuleCollection().Rules);
        }
    }
}
