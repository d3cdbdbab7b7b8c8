/*
 * Builds the validation rules for reportable payment summary fields. The constructor registers
 * three error-severity data-integrity checks, a minimum, a maximum and a decimal-precision check,
 * first for GeneratedAmount and then again for Amount. Both amounts are held to the same set of
 * checks, and the two static fields supply the property names that each failure is filed under.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.PayrollAU.IReportableEmployeePaymentSummaryField">IReportableEmployeePaymentSummaryField</see>.
    /// </summary>
    public class ReportableEmployeePaymentSummaryFieldRuleCollection : RuleCollection<IReportableEmployeePaymentSummaryField>
    {
        #region Fields

        /// <summary>
        /// Takes the property name from a lambda rather than a literal, so renaming GeneratedAmount
        /// on the interface breaks compilation here instead of leaving a stale string; being
        /// static, the name is resolved once for the type.
        /// </summary>
        private static readonly string PROPERTY_GENERATED_AMOUNT = ObjectDescriber.GetName<IReportableEmployeePaymentSummaryField, decimal>(e => e.GeneratedAmount);
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IReportableEmployeePaymentSummaryField, decimal>(e => e.Amount);
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportableEmployeePaymentSummaryFieldRuleCollection"/> class.
        /// </summary>
        public ReportableEmployeePaymentSummaryFieldRuleCollection()
        {
            // The messages state bounds of $0 and $99,999,999, but the limits themselves are
            // applied inside CommonBusinessRules, so editing this text does not move a limit.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_GENERATED_AMOUNT,
                "Generated amount must be greater than or equal to $0", RuleType.DataIntegrityRule));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_GENERATED_AMOUNT,
                "Generated amount must be less than or equal to $99,999,999", RuleType.DataIntegrityRule));
            // Going by its message, the precision check treats any cents as an error, so only
            // whole-dollar values are expected in this field.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_GENERATED_AMOUNT,
                "Generated amount contains cents", RuleType.DataIntegrityRule));
            // The Amount rules repeat the GeneratedAmount rules one for one; keep both sets in
            // step when a check is added or changed.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_AMOUNT,
                "Amount must be greater than or equal to $0", RuleType.DataIntegrityRule));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_AMOUNT,
                "Amount must be less than or equal to $99,999,999", RuleType.DataIntegrityRule));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT,
                "Amount contains cents", RuleType.DataIntegrityRule));
        }

        #endregion Constructors
    }
}
