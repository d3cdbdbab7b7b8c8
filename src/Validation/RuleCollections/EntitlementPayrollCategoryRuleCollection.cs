/*
 * Builds the rule set for an entitlement payroll category, adding every rule in the constructor.
 * Each rule pairs a check with Error severity, the property name its failure is attached to, and a
 * message. Generic range and precision checks from CommonBusinessRules cover the numeric
 * calculation-basis fields. EntitlementPayrollCategoryValidation supplies the checks that look up
 * other payroll categories or test whether the name is unique.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EntitlementPayrollCategoryRuleCollection : RuleCollection<IEntitlementPayrollCategory>
    {
        /// <summary>
        /// These literal property names key each rule's failure to a field; they are plain strings,
        /// so a rename of the interface member would not carry through.
        /// </summary>
        const string PROPERTY_CALCULATION_BASIS = "CalculationBasis";
        const string PROPERTY_CALCULATION_BASIS_PERCENTAGE = "CalculationBasisPercentage";
        const string PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY = "CalculationBasisPayrollCategory";
        const string PROPERTY_CALCULATION_BASIS_PERIOD = "CalculationBasisPeriod";
        const string PROPERTY_LINKED_CATEGORY_IDS = "LinkedWagesCategoryIds";
        const string PROPERTY_DESCRIPTION = "Description";
        const string PROPERTY_CALCULATION_BASIS_HOUR = "CalculationBasisHours";
        /// <summary>
        /// This name comes from a lambda selecting ExemptPayrollCategories rather than from a
        /// literal. As an instance field initializer it runs before the constructor body, so the
        /// last rule added below can read it.
        /// </summary>
        readonly string PROPERTY_ExemptPayrollCategories = ObjectDescriber.GetName((IEntitlementPayrollCategory e) => e.ExemptPayrollCategories);

        public EntitlementPayrollCategoryRuleCollection() 
        {
            // CalculationBasis gets separate minimum and maximum integer rules, so either bound
            // can fail on its own and report its own message against the same property.
            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS,
                "Calculation basis value should be greater than or equal to 0."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS,
                "Calculation basis value is greater than the maximum allowed value."));

            // The percentage is covered by three independent rules: lower bound, upper bound and
            // precision. No bound or scale is passed here, so the figures in the messages must be
            // kept in step with what the shared checks apply.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PERCENTAGE,
                "Percent should not be less than 0%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PERCENTAGE,
                "Percent should not be greater than 999.9999%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PERCENTAGE,
                "Percent precision is 5."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PERIOD,
                "Calculation basis period value should be greater than or equal to 0."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PERIOD,
                "Calculation basis period value is greater than the maximum allowed value."));

            // Hours get a lower-bound rule and a precision rule, but unlike the percentage they
            // have no upper-bound rule.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_HOUR,
                "Calculation basis hours should not be less than 0."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_HOUR,
                "Calculation basis hours precision is 5."));

            // The linked wage categories and the calculation-basis payroll category are each
            // checked against existing payroll categories by entity-specific checks.
            Add(new BusinessRule(
                EntitlementPayrollCategoryValidation.ValidLinkedPayrollCategories,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LINKED_CATEGORY_IDS,
                "Linked Payroll Category does not exist."));

            Add(new BusinessRule(
                EntitlementPayrollCategoryValidation.ValidCalculationBasisPayrollCategory,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY,
                "Calculation Basis Payroll Category does not exist."));

            // Name uniqueness is reported against Description, so a duplicate name shows up on
            // that field.
            Add(new BusinessRule(
                EntitlementPayrollCategoryValidation.ValidateNameUniqueForCategory,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_DESCRIPTION,
                "An entitlement with this name already exists."));
           
            // Every exempt category must be an hourly wages category; the failure is keyed by the
            // lambda-derived name in PROPERTY_ExemptPayrollCategories.
            Add(new BusinessRule(
                EntitlementPayrollCategoryValidation.ValidateExemptListAreValidHourlyWagesCategories,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_ExemptPayrollCategories,
                "Exemption type in entitlement category must be of type hourly wages categories"));
        }
    }
}
