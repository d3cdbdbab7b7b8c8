/*
 * Registers the rules for a payroll event financial line: two account checks against AccountId and
 * a lower and an upper bound check against Amount. All four are field rules with denied severity.
 * The AccountId name comes from a lambda through ObjectDescriber and is computed once per type,
 * because the field is static readonly.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details financial line entity.
    /// </summary>
    public class EmployeePaymentEventFinancialLineRuleCollection : RuleCollection<IEmployeePaymentEventFinancialLine>
    {
        //Field constants
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IEmployeePaymentEventFinancialLine, IMutableAmount>(e => e.Amount);

        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<IEmployeePaymentEventFinancialLine, int>(e => e.AccountId);

        public EmployeePaymentEventFinancialLineRuleCollection()
        {
            // Existence and postability are separate rules on the same property, each with its own
            // message, so a missing account and a non-postable account are told apart by their
            // text.
            Add(new BusinessRule(EmployeePaymentEventFinancialLineValidation.AccountExists, Severity.Denied, PROPERTY_ACCOUNT_ID, "Account does not exist", RuleType.Field));
            Add(new BusinessRule(EmployeePaymentEventFinancialLineValidation.AccountIsPostable, Severity.Denied, PROPERTY_ACCOUNT_ID, "Account is not postable", RuleType.Field));
            // The numeric bounds are not passed here, so in this file the message text is the only
            // place that states them.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Denied, PROPERTY_AMOUNT, "Amount should be greater than -9,999,999,999,999.", RuleType.Field));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Denied, PROPERTY_AMOUNT, "Amount should be less than 9,999,999,999,999.90",RuleType.Field));
        }
    }
}
