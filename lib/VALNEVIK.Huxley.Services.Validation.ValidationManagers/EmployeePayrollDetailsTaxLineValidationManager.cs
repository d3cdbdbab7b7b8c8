/*
 * Builds the validation manager for tax lines of payroll details, with a single rule collection
 * loaded into the inherited manager at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsTaxLineRuleCollection on IEmployeePayrollDetailsTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsTaxLine))]
    public class EmployeePayrollDetailsTaxLineValidationManager : ValidationManager<IEmployeePayrollDetailsTaxLine>
    {
        /// <summary>
        /// companyFile goes to the base constructor unchanged.
        /// </summary>
        public EmployeePayrollDetailsTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection takes no company file and is built fresh for every instance.
            AddBusinessRules(new EmployeePayrollDetailsTaxLineRuleCollection().Rules);
        }
    }
}
