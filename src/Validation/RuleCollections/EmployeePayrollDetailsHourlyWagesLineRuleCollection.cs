/*
 * Declares the rules for an hourly wages line on employee payroll details. The payroll category id
 * is checked through EmployeePayrollDetailsHourlyWagesLineValidation. Hours gets a decimal minimum
 * rule and a decimal maximum rule, all at SevereError.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;
using VALNEVIK.Huxley.Utilities.Reflection;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollDetailsHourlyWagesLineRuleCollection : RuleCollection<IEmployeePayrollDetailsHourlyWagesLine>
    {
        private const string PROPERTY_PAYROLL_CATEGORYID = "HourlyWagesPayrollCategoryId";
        private const string PROPERTY_HOURS = "Hours";

        public EmployeePayrollDetailsHourlyWagesLineRuleCollection()
        {
            Add(new BusinessRule(EmployeePayrollDetailsHourlyWagesLineValidation.ValidateHourlyWagesCategoryExists,
                Severity.SevereError, PROPERTY_PAYROLL_CATEGORYID, "Hourly Wages payroll category does not exist."));

            // No bounds are passed to the decimal rules in these calls. Going by the messages,
            // Hours is limited to about plus or minus 9,999,999,999,999.999, with three decimal
            // places.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue,
                Severity.SevereError, PROPERTY_HOURS, "Hours must be greater or equal to -9,999,999,999,999.999"));

            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue,
                Severity.SevereError, PROPERTY_HOURS, "Hours must be less than or equal to 9,999,999,999,999.999"));
        }
    }
}
