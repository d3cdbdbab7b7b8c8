/*
 * Declares the rules for a settable financial line on employee payroll details. Amount gets a
 * decimal minimum rule and a decimal maximum rule at SevereError, and neither call passes a bound.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;
using VALNEVIK.Huxley.Utilities.Reflection;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollDetailsSettableFinancialLineRuleCollection : RuleCollection<IEmployeePayrollDetailsSettableFinancialLine>
    {
        private const string PROPERTY_AMOUNT = "Amount";

        public EmployeePayrollDetailsSettableFinancialLineRuleCollection()
        {
            // The bounds appear only in the message texts, and the two messages state their limits
            // with different decimal places.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue,
                Severity.SevereError, PROPERTY_AMOUNT, "Amount should be greater than -9,999,999,999,999."));

            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue,
                Severity.SevereError, PROPERTY_AMOUNT, "Amount should be less than 9,999,999,999,999.90"));
        }
    }
}
