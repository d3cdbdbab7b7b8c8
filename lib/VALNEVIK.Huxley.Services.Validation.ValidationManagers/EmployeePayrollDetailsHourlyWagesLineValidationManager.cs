/*
 * Builds the validation manager for hourly wages lines of employee payroll details. The attribute
 * names the same interface as the generic argument, and construction supplies the inherited
 * manager with one collection's rules.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsHourlyWagesLineRuleCollection on IEmployeePayrollDetailsHourlyWagesLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsHourlyWagesLine))]
    public class EmployeePayrollDetailsHourlyWagesLineValidationManager : ValidationManager<IEmployeePayrollDetailsHourlyWagesLine>
    {
        /// <summary>
        /// The base constructor runs first with companyFile, before any rules are added.
        /// </summary>
        public EmployeePayrollDetailsHourlyWagesLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection takes no arguments, and only its Rules survive past this line.
            AddBusinessRules(new EmployeePayrollDetailsHourlyWagesLineRuleCollection().Rules);
        }
    }
}
