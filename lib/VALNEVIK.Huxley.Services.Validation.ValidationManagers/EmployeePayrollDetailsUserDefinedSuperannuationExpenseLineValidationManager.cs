/*
 * Builds the validation manager for user-defined superannuation expense lines of payroll details
 * by loading the rules of one collection into the inherited manager during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineRuleCollection on IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine))]
    public class EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineValidationManager : ValidationManager<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine>
    {
        /// <summary>
        /// The base constructor runs with companyFile before this body.
        /// </summary>
        public EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built fresh for each instance without the company file, and only
            // its Rules are kept.
            AddBusinessRules(new EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineRuleCollection().Rules);
        }
    }
}
