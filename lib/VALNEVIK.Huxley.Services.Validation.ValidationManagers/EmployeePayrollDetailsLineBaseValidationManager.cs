/*
 * Builds the validation manager for the base payroll details line interface, with one rule
 * collection added during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsLineBaseRuleCollection on IEmployeePayrollDetailsLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsLineBase))]
    public class EmployeePayrollDetailsLineBaseValidationManager : ValidationManager<IEmployeePayrollDetailsLineBase>
    {
        /// <summary>
        /// companyFile is handed to the base constructor untouched.
        /// </summary>
        public EmployeePayrollDetailsLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds a fresh collection and passes its Rules on.
            AddBusinessRules(new EmployeePayrollDetailsLineBaseRuleCollection().Rules);
        }
    }
}
