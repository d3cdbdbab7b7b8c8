/*
 * Builds the validation manager for settable financial lines of payroll details. The attribute and
 * the generic argument name the same interface, and the constructor adds one collection's rules to
 * the base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsSettableFinancialLineRuleCollection on IEmployeePayrollDetailsSettableFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsSettableFinancialLine))]
    public class EmployeePayrollDetailsSettableFinancialLineValidationManager : ValidationManager<IEmployeePayrollDetailsSettableFinancialLine>
    {
        /// <summary>
        /// No null check happens here; companyFile goes straight to the base.
        /// </summary>
        public EmployeePayrollDetailsSettableFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per instance supplies the Rules; the collection itself is not
            // kept.
            AddBusinessRules(new EmployeePayrollDetailsSettableFinancialLineRuleCollection().Rules);
        }
    }
}
