/*
 * Builds the validation rules for an ISuperannuationPayrollCategory, grouped by region into
 * calculation basis, limit, threshold, exclusion and category-specific checks. Property names come
 * from lambda expressions over the interface instead of string literals, so renaming a property
 * breaks compilation here rather than leaving a stale key. Every rule is registered in the
 * constructor at Error severity, and none passes a rule type. Amount fields pair a minimum-value
 * rule with a precision rule, percentages add a maximum, and the enum-typed fields get integer
 * minimum and maximum rules.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SuperannuationPayrollCategoryRuleCollection: RuleCollection<ISuperannuationPayrollCategory>
    {
        /// <summary>
        /// Because these fields are static readonly, each name is computed once and shared by every
        /// instance of the collection. The second generic argument must be a type the property's
        /// value converts to, or the lambda does not compile.
        /// </summary>
        private static readonly string PROPERTY_CALCULATION_BASIS = ObjectDescriber.GetName<ISuperannuationPayrollCategory, SuperannuationCalculationBasis>(b => b.CalculationBasis);
        private static readonly string PROPERTY_CALCULATION_BASIS_PERCENTAGE = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.CalculationBasisPercentage);
        private static readonly string PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY = ObjectDescriber.GetName<ISuperannuationPayrollCategory, ISuperannuationCalculationBasisPayrollCategoryRef>(b => b.CalculationBasisPayrollCategory);
        private static readonly string PROPERTY_CALCULATION_BASIS_PERIOD = ObjectDescriber.GetName<ISuperannuationPayrollCategory, SuperannuationCalculationBasisPeriod>(b => b.CalculationBasisPeriod);
        private static readonly string PROPERTY_CALCULATION_BASIS_AMOUNT = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.CalculationBasisAmount);
        private static readonly string PROPERTY_LIMIT_TYPE = ObjectDescriber.GetName<ISuperannuationPayrollCategory, PayrollCategoryLimit>(b => b.LimitType);
        private static readonly string PROPERTY_LIMIT_PERCENTAGE = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.LimitPercentage);
        private static readonly string PROPERTY_LIMIT_AMOUNT = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.LimitAmount);
        private static readonly string PROPERTY_LIMIT_BASIS_PERIOD = ObjectDescriber.GetName<ISuperannuationPayrollCategory, SuperLimitBasisPeriod>(b => b.LimitBasisPeriod);
        private static readonly string PROPERTY_LIMIT_PAYROLL_CATEGORY = ObjectDescriber.GetName<ISuperannuationPayrollCategory, ISuperannuationLimitPayrollCategoryRef>(b => b.LimitPayrollCategory);
        private static readonly string PROPERTY_THRESHOLD = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.Threshold);
        /// <summary>
        /// The field is named for exclusions but bound to the Exclusion property, and the rules
        /// report under the name this lambda yields.
        /// </summary>
        private static readonly string PROPERTY_EXCLUSIONS = ObjectDescriber.GetName<ISuperannuationPayrollCategory, decimal>(b => b.Exclusion);
        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<ISuperannuationPayrollCategory, string>(b => b.Description);

        public SuperannuationPayrollCategoryRuleCollection()
            : base()
        {
            #region Calculation Basis Amount
            // The calculation basis is typed as SuperannuationCalculationBasis yet checked with
            // the integer min/max rules. The same pattern covers the basis period, the limit type
            // and the limit basis period, and the range bounds themselves are not supplied here.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_CALCULATION_BASIS, "Calculation basis value should be greater than or equal to 0."));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_CALCULATION_BASIS, "Calculation basis value is greater than the maximum allowed value."));

            // Going by the messages, 999.9999% passes the maximum rule and 1000% fails it, while a
            // value with more than 5 decimal places fails precision.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_CALCULATION_BASIS_PERCENTAGE, "Percent should not be less than 0%."));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_CALCULATION_BASIS_PERCENTAGE, "Percent should not be greater than 999.9999%."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_CALCULATION_BASIS_PERCENTAGE, "Percent precision is 5."));

            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_CALCULATION_BASIS_PERIOD, "Calculation basis period value should be greater than or equal to 0."));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_CALCULATION_BASIS_PERIOD, "Calculation basis period value is greater than the maximum allowed value."));

            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_CALCULATION_BASIS_AMOUNT, "Calculation basis amount may not be less than 0."));
            // Going by the message, 12.345 fails the 2-place precision rule while 12.34 passes,
            // and this amount has no maximum rule.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_CALCULATION_BASIS_AMOUNT, "Calculation basis amount precision is 2."));
            #endregion

            #region Limit
            // Both bounds share one message, so an out-of-range limit type reports the same text
            // whichever side it falls on.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_LIMIT_TYPE, "Limit type value is not in the range."));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_LIMIT_TYPE, "Limit type value is not in the range."));

            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_LIMIT_PERCENTAGE, "Percent may not be less than 0%."));
            // The message puts this cap at 1000%, so 1000% itself passes, whereas the
            // calculation-basis percentage stops at 999.9999%.
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_LIMIT_PERCENTAGE, "Percent may not be greater than 1000%."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_LIMIT_PERCENTAGE, "Percent precision is 5."));

            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_LIMIT_AMOUNT, "Limit amount may not be less than 0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_LIMIT_AMOUNT, "Limit amount precision is 2."));

            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_LIMIT_BASIS_PERIOD, "Limit basis period value is not in the range."));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Error, PROPERTY_LIMIT_BASIS_PERIOD, "Limit basis period value is not in the range."));
            #endregion

            #region Threshold
            // Threshold and exclusions follow the amount pattern: they must not be negative, they
            // allow 2 decimal places, and they have no upper bound.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_THRESHOLD, "Threshold amount may not be less than 0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_THRESHOLD, "Threshold amount should have a precision of 2."));
            #endregion

            #region Exclusions
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_EXCLUSIONS, "Exclusions amount may not be less than 0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_EXCLUSIONS, "Exclusions precision is 2."));
            #endregion

            #region PayrollCategory - Specific Validation
            // Unlike the range rules above, these checks come from
            // SuperannuationPayrollCategoryValidation rather than CommonBusinessRules. The two
            // existence checks report against the reference properties they inspect.
            Add(new BusinessRule(SuperannuationPayrollCategoryValidation.ValidateCalculationBasisPayrollCategoryExists, Severity.Error, PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY, "Calculation Basis Payroll Category does not exist."));
            Add(new BusinessRule(SuperannuationPayrollCategoryValidation.ValidateLimitPayrollCategoryExists, Severity.Error, PROPERTY_LIMIT_PAYROLL_CATEGORY, "Limit Payroll Category does not exist."));
            // A duplicate name is reported against Description, the property that this rule's
            // message calls the category name.
            Add(new BusinessRule(SuperannuationPayrollCategoryValidation.ValidateNameUnique, Severity.Error, PROPERTY_DESCRIPTION, "You already have a superannuation category with this name."));
            #endregion
        }
    }
}
