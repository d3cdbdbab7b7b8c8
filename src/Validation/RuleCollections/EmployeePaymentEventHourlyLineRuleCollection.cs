/*
 * Registers field rules for a payroll event hourly line: a lower and an upper bound check on
 * Hours, and a date check on both StartDate and EndDate. Every property name is taken from a
 * lambda through ObjectDescriber rather than a literal, so renaming a property on the interface
 * shows up at compile time. Each rule is added with denied severity.
 */
using System;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details hourly line entity.
    /// </summary>
    public class EmployeePaymentEventHourlyLineRuleCollection : RuleCollection<IEmployeePaymentEventHourlyLine>
    {
        private static readonly string PROPERTY_HOURS = ObjectDescriber.GetName<IEmployeePaymentEventHourlyLine, decimal>(e => e.Hours);

        /// <summary>
        /// Hours is a plain decimal, while both dates are DateTime? and so may be null when the
        /// date check runs.
        /// </summary>
        private static readonly string PROPERTY_STARTDATE = ObjectDescriber.GetName<IEmployeePaymentEventHourlyLine, DateTime?>(e => e.StartDate);
        private static readonly string PROPERTY_ENDDATE = ObjectDescriber.GetName<IEmployeePaymentEventHourlyLine, DateTime?>(e => e.EndDate);

        public EmployeePaymentEventHourlyLineRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Denied, PROPERTY_HOURS, "Hours should be greater than -9,999,999,999,999.999", RuleType.Field));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Denied, PROPERTY_HOURS, "Hours should be less than 9,999,999,999,999.999", RuleType.Field));
            // The same ValidateStardAndEndDate delegate is added once per date property with the
            // same message, so the check is tied to each of the two fields.
            Add(new BusinessRule(EmployeePaymentEventHourlyLineValidation.ValidateStardAndEndDate, Severity.Denied, PROPERTY_STARTDATE, "Invalid Start and End Date.", RuleType.Field));
            Add(new BusinessRule(EmployeePaymentEventHourlyLineValidation.ValidateStardAndEndDate, Severity.Denied, PROPERTY_ENDDATE, "Invalid Start and End Date.", RuleType.Field));
        }
    }
}
