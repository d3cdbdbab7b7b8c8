/*
 * Registers three field rules for an hourly wages line on a payroll event: the wages category must
 * exist, Notes is length-limited, and the optional entitlement category must exist. Property names
 * come from lambdas through ObjectDescriber, and each rule is added with denied severity.
 */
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
    /// Class to hold business rules for the Wages detail hourly line entity.
    /// </summary>
    public class EmployeePaymentEventHourlyWagesLineRuleCollection : RuleCollection<IEmployeePaymentEventHourlyWagesLine>
    {
        //Field constants
        private static readonly string PROPERTY_PAYROLL_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePaymentEventHourlyWagesLine, int>(e => e.HourlyWagesPayrollCategoryId);
        private static readonly string PROPERTY_NOTES = ObjectDescriber.GetName<IEmployeePaymentEventHourlyWagesLine, string>(e => e.Notes);
        /// <summary>
        /// EntitlementPayrollCategoryId is int?, so it may be null, while the wages category id is
        /// a plain int and always holds a value.
        /// </summary>
        private static readonly string PROPERTY_ENTITLEMENT_CATEGORY_ID = ObjectDescriber.GetName<IEmployeePaymentEventHourlyWagesLine, int?>(e => e.EntitlementPayrollCategoryId);

        public EmployeePaymentEventHourlyWagesLineRuleCollection()
        {
            // This rule checks HourlyWagesPayrollCategoryId, the property whose name is held in
            // PROPERTY_PAYROLL_CATEGORY_ID.
            Add(new BusinessRule(EmployeePaymentEventHourlyWagesLineValidation.ValidatePayrollCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORY_ID, "Category no longer exists", RuleType.Field));
            // StringMaxLength is given no limit here; the figure of 255 appears only in the
            // message text.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Denied, PROPERTY_NOTES, "Notes cannot be more than 255 characters long.", RuleType.Field));
            Add(new BusinessRule(EmployeePaymentEventHourlyWagesLineValidation.ValidateEntitlementPayrollCategoryExists, Severity.Denied, PROPERTY_ENTITLEMENT_CATEGORY_ID, "Entitlement payroll category does not exist.", RuleType.Field));
        }
    }
}
