/*
 * Registers three field rules for a user-defined entitlement line in payroll details: its
 * entitlement category must exist, and Hours is bounded below and above. Both property names are
 * resolved once per type from lambdas through ObjectDescriber, and every rule uses denied
 * severity.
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
    /// Class to hold business rules for the payroll details user defined entitlement line entity.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedEntitlementLineRuleCollection: RuleCollection<IEmployeePayrollDetailsUserDefinedEntitlementLine>
    {
        //Field constants
        private static readonly string PROPERTY_PAYROLL_CATEGORYID = ObjectDescriber.GetName<IEmployeePayrollDetailsUserDefinedEntitlementLine, int>(e => e.EntitlementPayrollCategoryId);
        private static readonly string PROPERTY_HOURS = ObjectDescriber.GetName<IEmployeePayrollDetailsUserDefinedEntitlementLine, decimal>(e => e.Hours);
        

        /// <summary>
        /// Unlike the user-defined deduction collection, which names its property with a literal,
        /// this one derives the name from the interface, so a rename is caught at compile time.
        /// </summary>
        public EmployeePayrollDetailsUserDefinedEntitlementLineRuleCollection()
        {
            Add(new BusinessRule(EmployeePayrollDetailsUserDefinedEntitlementLineValidation.ValidateEntitlementCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORYID, "Entitlement payroll category does not exist.", RuleType.Field));
            // The messages state inclusive bounds ("greater or equal", "less than or equal"); the
            // bound values themselves are not passed to DecimalMinValue or DecimalMaxValue here.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Denied, PROPERTY_HOURS, "Hours must be greater or equal to -9,999,999,999,999.999", RuleType.Field));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Denied, PROPERTY_HOURS, "Hours must be less than or equal to 9,999,999,999,999.999", RuleType.Field));
        }
    }
}
