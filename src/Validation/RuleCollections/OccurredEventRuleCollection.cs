/*
 * Registers the date checks for any IOccurredEvent. The constructor adds six BusinessRule entries,
 * and all of them are keyed to the single DateOccurred property. Each entry pairs a handler from
 * CommonBusinessRules or OccurredEventValidation with a severity, a user-facing message and
 * RuleType.Default. Five rules are errors covering presence, validity, the conversion month, the
 * lock period and the financial year start. The last rule is a warning that looks at the
 * conversion month from the other side.
 */
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class OccurredEventRuleCollection : RuleCollection<IOccurredEvent>
    {
        /// <summary>
        /// One literal shared by all six rules, so every failure here reports against the same
        /// property; it has to match the member name on IOccurredEvent by hand, since nothing
        /// derives it.
        /// </summary>
        private const string PROPERTY_DATEOCCURRED = "DateOccurred";

        public OccurredEventRuleCollection()
        {
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.DateTimeRequired),
                    Severity.Error,
                    PROPERTY_DATEOCCURRED,
                    "Transaction Date required",
                    RuleType.Default
                    ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.DateTimeInvalid),
                    Severity.Error,
                    PROPERTY_DATEOCCURRED,
                    "Invalid Transaction Date",
                    RuleType.Default
                    ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(OccurredEventValidation.ValidateDateOccurredBeforeConversionMonth),
                    Severity.Error,
                    PROPERTY_DATEOCCURRED,
                    "You may not enter transactions before your conversion date.",
                    RuleType.Default
                    ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(OccurredEventValidation.ValidateDateOccurredInLockPeriod),
                    Severity.Error,
                    PROPERTY_DATEOCCURRED,
                    "You may not enter transactions dated in the lock date.",
                    RuleType.Default
                    ));

            // The only rule in this collection built with two extra arguments,
            // ValidationCodes.EntryOutsideFinancialYear and true, on top of the five every rule
            // here passes; the other rules use the shorter constructor.
            Add(new BusinessRule(
                    new BusinessRuleHandler(OccurredEventValidation.ValidateDateOccurredBeforeFinancialYear),
                    Severity.Error,
                    PROPERTY_DATEOCCURRED,
                    "You may not enter transactions before the beginning of your fiscal year.",
                    RuleType.Default,
                    ValidationCodes.EntryOutsideFinancialYear, true
                    ));

            // Pairs with the conversion-month error above, which rejects dates before that month;
            // this handler flags dates on or after it, and only at Warning severity.
            Add(new BusinessRule(
                    new BusinessRuleHandler(OccurredEventValidation.ValidateDateOccurredOnOrAfterConversionMonth),
                    Severity.Warning,
                    PROPERTY_DATEOCCURRED,
                    "This date should be before your conversion date",
                    RuleType.Default
                    ));
        }
    }
}
