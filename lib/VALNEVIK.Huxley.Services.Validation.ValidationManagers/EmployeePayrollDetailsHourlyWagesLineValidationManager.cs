using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayrollDetailsHourlyWagesLineRuleCollection on IEmployeePayrollDetailsHourlyWagesLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayrollDetailsHourlyWagesLine))]
    public class EmployeePayrollDetailsHourlyWagesLineValidationManager : ValidationManager<IEmployeePayrollDetailsHourlyWagesLine>
    {
        public EmployeePayrollDetailsHourlyWagesLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new EmployeePayrollDetailsHourlyWagesLineRuleCollection().Rules);
        }
    }
}
