/*
 * Declares the rules for employee termination details. Unlike the other collections, each rule is
 * built with the longer BusinessRule constructor, which adds default(RuleType), a code from
 * ValidationCodes and a false flag. Callers can therefore match failures by code and not only by
 * message. The rules cover a required termination date, maximum lengths on the two text fields and
 * a minimum and maximum on the termination method.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeeTerminationDetailsRuleCollection : RuleCollection<IEmployeeTerminationDetails>
    {
        private const string PROPERTY_TERMINATION_DATE = "TerminationDate";
        private const string PROPERTY_TERMINATED_BY = "TerminatedBy";
        private const string PROPERTY_TERMINATED_REASON = "TerminationReason";
        private const string PROPERTY_TERMINATION_METHOD = "TerminationMethod";

        public EmployeeTerminationDetailsRuleCollection()
        {
            // default(RuleType) is the enum's zero value, so these rules take whichever rule type
            // that value names rather than an explicit one.
            Add(new BusinessRule(CommonBusinessRules.DateTimeRequired,
                Severity.SevereError, PROPERTY_TERMINATION_DATE, "Termination Date is required.", default(RuleType),
                ValidationCodes.VALIDATION_PAY_TERMINATION_DATE_REQUIRED, false));

            // TerminatedBy and TerminationReason each get their own StringMaxLength rule. No
            // length is passed in these calls.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_TERMINATED_BY, "Terminated By exceed maximum string length.", default(RuleType),
                ValidationCodes.VALIDATION_PAYROLL_EMPLOYMENT_TERMINATED_BY_MAXLENGTH, false));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_TERMINATED_REASON, "Terminated Reason exceed maximum string length.", default(RuleType),
                ValidationCodes.VALIDATION_PAYROLL_EMPLOYMENT_TERMINATED_BY_MAXLENGTH, false));

            // The minimum and maximum rules on TerminationMethod share one message but carry
            // different codes, so a caller checking the code can tell which bound the value broke.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
                Severity.SevereError, PROPERTY_TERMINATION_METHOD, "Invalid Termination Method.", default(RuleType),
                ValidationCodes.VALIDATION_PAY_TERMINATION_TERMINATION_METHOD_NOT_FOUND, false));

            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
                Severity.SevereError, PROPERTY_TERMINATION_METHOD, "Invalid Termination Method.", default(RuleType), 
                ValidationCodes.VALIDATION_PAY_TERMINATION_TERMINATION_METHOD_INVALID, false));
        }
    }
}
