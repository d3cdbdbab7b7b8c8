/*
 * Registers one field rule for a payroll details entitlement line, requiring its entitlement
 * payroll category to exist, with denied severity.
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
    /// Class to hold business rules for the payroll details entitlement line entity.
    /// </summary>
    public class EmployeePayrollDetailsEntitlementLineRuleCollection : RuleCollection<IEmployeePayrollDetailsEntitlementLine>
    {
        //Field constants
        private const string PROPERTY_PAYROLL_CATEGORYID = "EntitlementPayrollCategoryId";

        public EmployeePayrollDetailsEntitlementLineRuleCollection()
        {
            // The property name is the literal "EntitlementPayrollCategoryId" rather than one
            // taken from a lambda, so renaming that property on the interface is not caught by the
            // compiler and must be mirrored here by hand.
            Add(new BusinessRule(EmployeePayrollDetailsEntitlementLineValidation.ValidateEntitlementCategoryExists, Severity.Denied, PROPERTY_PAYROLL_CATEGORYID, "Entitlement payroll category does not exist.", RuleType.Field));
        }
    }
}
