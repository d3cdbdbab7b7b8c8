/*
 * Builds the validation manager for payroll details lines from the rules of a single collection
 * loaded at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsLineRuleCollection on IEmployeePayrollDetailsLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsLine))]
    public class EmployeePayrollDetailsLineValidationManager : ValidationManager<IEmployeePayrollDetailsLine>
    {
        /// <summary>
        /// The base constructor runs with companyFile before this body.
        /// </summary>
        public EmployeePayrollDetailsLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created without the company file, and only its Rules are kept.
            AddBusinessRules(new EmployeePayrollDetailsLineRuleCollection().Rules);
        }
    }
}
