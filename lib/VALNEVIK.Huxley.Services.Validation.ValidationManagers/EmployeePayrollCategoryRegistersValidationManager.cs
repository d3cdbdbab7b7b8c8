/*
 * Builds the validation manager for employee payroll category registers. The attribute and the
 * generic argument name one interface, and construction adds one collection's rules to the
 * inherited manager.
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
    /// Runs the rules of EmployeePayrollCategoryRegistersRuleCollection on IEmployeePayrollCategoryRegisters.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollCategoryRegisters))]
    public class EmployeePayrollCategoryRegistersValidationManager : ValidationManager<IEmployeePayrollCategoryRegisters>
    {
        /// <summary>
        /// companyFile goes to the base constructor untouched.
        /// </summary>
        public EmployeePayrollCategoryRegistersValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built without the company file, fresh for each instance.
            AddBusinessRules(new EmployeePayrollCategoryRegistersRuleCollection().Rules);
        }
    }
}
