/*
 * Builds the validation manager for employee payroll details. Unlike the line managers, its rule
 * collection is built with the company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsRuleCollection on IEmployeePayrollDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetails))]
    public class EmployeePayrollDetailsValidationManager : ValidationManager<IEmployeePayrollDetails>
    {
        /// <summary>
        /// companyFile is used twice: by the base constructor, which runs first, and by the rule
        /// collection below.
        /// </summary>
        public EmployeePayrollDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection receives companyFile, so its rules are built with access to the
            // company file.
            AddBusinessRules(new EmployeePayrollDetailsRuleCollection(companyFile).Rules);
        }
    }
}
