/*
 * Builds the validation manager for before-tax superannuation deduction lines of payroll details.
 * Construction adds the rules of one collection to the inherited manager, and the attribute names
 * the interface also used as the generic argument.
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
    /// Runs the rules of EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRuleCollection on IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine))]
    public class EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineValidationManager : ValidationManager<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// companyFile is forwarded to the base untouched; nothing in this class reads it.
        /// </summary>
        public EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created per instance with no arguments, and the object is dropped
            // once its Rules are handed over.
            AddBusinessRules(new EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLineRuleCollection().Rules);
        }
    }
}
