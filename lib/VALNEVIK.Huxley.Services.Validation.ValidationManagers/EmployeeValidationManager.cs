/*
 * Builds the validation manager for employees by loading one rule collection into the inherited
 * manager at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeeRuleCollection on IEmployee.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployee))]
    public class EmployeeValidationManager : ValidationManager<IEmployee>
    {
        /// <summary>
        /// companyFile goes straight to the base constructor.
        /// </summary>
        public EmployeeValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own collection and passes on its Rules.
            AddBusinessRules(new EmployeeRuleCollection().Rules);
        }
    }
}
