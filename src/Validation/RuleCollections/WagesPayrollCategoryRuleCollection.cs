/*
 * Collects the rules for an IWagesPayrollCategory in the groups named by the constructor's
 * comments. CommonBusinessRules supplies the numeric range and precision checks.
 * HourlyWagesPayrollCategoryValidation supplies the change warnings, exemption-list checks, name
 * uniqueness, account type, wage type, back-fill year and STP category checks. Every property name
 * comes from a static lambda over the interface. Five rules pass Severity.Warning; the rest use
 * the overload without a severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IWagesPayrollCategory"/>.
    /// </summary>
    public class WagesPayrollCategoryRuleCollection : RuleCollection<IWagesPayrollCategory>
    {
        /// <summary>
        /// Static and read-only, so each lambda is evaluated once when the type initializes, and
        /// later collections reuse the same strings.
        /// </summary>
        private static readonly string PROPERTY_ExemptPayrollCategories = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.ExemptPayrollCategories);
        private static readonly string PROPERTY_PayRate = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.PayRate);
        private static readonly string PROPERTY_PayRateMultiplier = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.PayRateMultiplier);
        private static readonly string PROPERTY_FixedHourlyPayRate = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.FixedHourlyPayRate);
        private static readonly string PROPERTY_Description = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.Description);
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.AccountId);
        private static readonly string PROPERTY_WAGE_TYPE = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.WageType);
        private static readonly string PROPERTY_BACK_FILL_YEAR = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.BackFillYear);
        private static readonly string PROPERTY_STP2CATEGORY = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.Stp2Category);
        private static readonly string PROPERTY_STPCATEGORY = ObjectDescriber.GetName((IWagesPayrollCategory e) => e.StpCategory);

        /// <summary>
        /// Add order follows the commented groups. Rules on one property sit together, except
        /// PayRateMultiplier and FixedHourlyPayRate, whose change warnings sit apart from their
        /// decimal checks.
        /// </summary>
        public WagesPayrollCategoryRuleCollection()
        {
            // Validation on integer metadata
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, PROPERTY_PayRate, "Pay Rate selection is not in the range."));
            // Shares its message with the IntegerMinValue rule above, so the text does not tell
            // which bound PayRate broke; no bounds are passed here.
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, PROPERTY_PayRate, "Pay Rate selection is not in the range."));

            // Validation on correct state of the entity
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.PayRateLinkedToEmployeeWarning, Severity.Warning, PROPERTY_PayRate, "Pay Rate selection has been modified."));
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.PayRateMultiplierLinkedToEmployeeWarning, Severity.Warning, PROPERTY_PayRateMultiplier, "Pay Rate multiplier has been modified."));
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.FixedPayRateLinkedToEmployeeWarning, Severity.Warning, PROPERTY_FixedHourlyPayRate, "Fixed Pay Rate has been modified."));

            // Validation on decimal metadata
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, PROPERTY_PayRateMultiplier, "Pay Rate Multiplier minimum is 0.0001"));
            // Min, max and precision for PayRateMultiplier are three separate rules, so one value
            // can fail more than one. The 0.0001, 1000 and 4 appear only in messages.
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, PROPERTY_PayRateMultiplier, "Pay Rate Multiplier must be less than 1000."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, PROPERTY_PayRateMultiplier, "Pay Rate Multiplier has a precision of 4"));

            // FixedHourlyPayRate gets a minimum and a precision rule but no maximum rule, unlike
            // PayRateMultiplier.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, PROPERTY_FixedHourlyPayRate, "Fixed Hourly Pay Rate minimum is 0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, PROPERTY_FixedHourlyPayRate, "Fixed Hourly Pay Rate has a precision of 4."));

            // Validation on lists
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.ValidateExemptListAreValidTaxCategory, PROPERTY_ExemptPayrollCategories, "Exemption type in wages category must be tax or deduction type category"));
            // Same message as the tax-category rule above, so a failure of either yields identical
            // text for ExemptPayrollCategories.
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.ValidateExemptListAreValidDeductionCategory, PROPERTY_ExemptPayrollCategories, "Exemption type in wages category must be tax or deduction type category"));

            // Validation on referenced Entity uniqueness
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.ValidateNameUnique, PROPERTY_Description, "You already have a wages category with this name."));

            // Validation on Accounts
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.IsExpenseAccount, Severity.Warning, PROPERTY_ACCOUNT_ID, "The account for wages expenses is usually an expense account."));

            // Validation on WageBasis
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.WageBasisLinkedToEmployee, Severity.Warning, PROPERTY_WAGE_TYPE, "Wage is linked to an employee."));
            // Four rules run on the back-fill year property: presence, the range named in the
            // message, no change once set, and no repeat across Lump Sum E categories.
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.IsBackFillYearValid, PROPERTY_BACK_FILL_YEAR, "Financial Year for Lump Sum E is required"));
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.IsBackFillYearInRange, PROPERTY_BACK_FILL_YEAR, "Back fill year must be between 2000 and 2099."));
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.ValidateBackFillYearCannotBeChanged, PROPERTY_BACK_FILL_YEAR, "Back fill year cannot be changed once set."));
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.ValidateBackFillYearCannotBeSame, PROPERTY_BACK_FILL_YEAR, "Back fill year cannot be the same as another Payroll category of Lump sum E type."));
            // This rule and the next check the two STP category fields against each other from
            // opposite sides. This one reports on Stp2Category; the next reports on StpCategory.
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.IsValidStpLumpSumECategory, PROPERTY_STP2CATEGORY, "Stp 2 category need to be either To Be Assigned or Lump Sum E when STP category is Lump Sum E."));
            // Reported under StpCategory even though its message starts from Stp2Category being
            // Lump Sum E.
            Add(new BusinessRule(HourlyWagesPayrollCategoryValidation.IsValidStp2LumpSumECategory, PROPERTY_STPCATEGORY, "Stp Category need to be Lump Sum E when Stp 2 category is Lump Sum E."));
        }
    }
}
