/*
 * Builds the rule set for an expense payroll category, adding every rule in the constructor.
 * Generic checks from CommonBusinessRules bound the integer basis, period and limit-type fields,
 * bound and fix the precision of the percentage and money fields, and require the two account
 * foreign keys. ExpensePayrollCategoryValidation supplies the checks that depend on other data:
 * name uniqueness, the exempt and referenced payroll categories, and the kind of each account.
 * Every rule is added with Error severity except the two account-kind checks, which use Warning.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ExpensePayrollCategoryRuleCollection : RuleCollection<IExpensePayrollCategory>
    {
        /// <summary>
        /// Every property name here comes from a lambda selecting a member of
        /// IExpensePayrollCategory instead of a string literal. These are instance field
        /// initializers, so C# runs them before base() and before the constructor body, and that is
        /// why the Add calls below can read them. If the assignments were moved into the body after
        /// the Adds, the rules would receive null names.
        /// </summary>
        private string PROPERTY_CalculationBasis = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.CalculationBasis);
        private string PROPERTY_CalculationBasisPeriod = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.CalculationBasisPeriod);
        private string PROPERTY_CalculationBasisPercentage = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.CalculationBasisPercentage);
        private string PROPERTY_CalculationBasisAmount = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.CalculationBasisAmount);
        private string PROPERTY_LimitType = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.LimitType);
        private string PROPERTY_LimitBasisPeriod = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.LimitBasisPeriod);
        private string PROPERTY_LimitPercentage = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.LimitPercentage);
        private string PROPERTY_LimitAmount = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.LimitAmount);
        private string PROPERTY_Description = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.Description);
        private string PROPERTY_Threshold = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.Threshold);
        private string PROPERTY_ExemptWagesPayrollCategories = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.ExemptWagesPayrollCategories);
        private string PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.CalculationBasisPayrollCategory);
        private string PROPERTY_LIMIT_PAYROLL_CATEGORY = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.LimitPayrollCategory);
        private string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.AccountId);
        private string PROPERTY_EXPENSE_ACCOUNT_ID = ObjectDescriber.GetName((IExpensePayrollCategory e) => e.ExpenseAccountId);
        public ExpensePayrollCategoryRuleCollection() : base()
        {
            // The minimum and maximum rules on CalculationBasis share one message, so the user
            // sees the same text whichever bound fails. The same pairing is used below for the
            // basis period, limit type and limit basis period.
            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasis,
                "Calculation basis value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasis,
                "Calculation basis value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisPeriod,
                "Calculation basis period value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisPeriod,
                "Calculation basis period value is not in the range."));

            // Each percentage gets three rules: lower bound, upper bound and precision. No bound
            // or scale is passed in, so the 0%, 1000% and 5 stated in the messages must match what
            // the shared checks actually apply.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisPercentage,
                "Percent may not be less than 0%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisPercentage,
                "Percent may not be greater than 1000%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisPercentage,
                "Percent precision is 5."));

            // The basis amount, limit amount and threshold each get a lower-bound rule and a
            // precision rule but no upper-bound rule. Their messages give a precision of 2,
            // against 5 for the percentages.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisAmount,
                "Calculation basis amount may not be less than 0."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CalculationBasisAmount,
                "Calculation precision is 2."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitType,
                "Limit type value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitType,
                "Limit type value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitBasisPeriod,
                "Limit basis period value is not in the range."));

            Add(new BusinessRule(
                CommonBusinessRules.IntegerMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitBasisPeriod,
                "Limit basis period value is not in the range."));

            // The limit percentage repeats the calculation-basis percentage rules exactly,
            // messages included.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitPercentage,
                "Percent may not be less than 0%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalMaxValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitPercentage,
                "Percent may not be greater than 1000%."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitPercentage,
                "Percent precision is 5."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitAmount,
                "Limit amount may not be less than 0."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LimitAmount,
                "Limit precision is 2."));

            // The threshold follows the same lower-bound and precision pattern as the other money
            // amounts.
            Add(new BusinessRule(
                CommonBusinessRules.DecimalMinValue,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_Threshold,
                "Threshold amount may not be less than 0."));

            Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_Threshold,
                "Threshold precision is 2."));

            // A clash in the name is reported against Description, so it appears on that field.
            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.ValidateNameUnique,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_Description,
                "You already have a deduction category with this name."));

            // Every exempt category must be a wages category; the entitlement collection instead
            // asks specifically for hourly wages categories.
            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.ValidateExemptListAreValidWagesCategory,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_ExemptWagesPayrollCategories,
                "Exemption type in expense category must be all of wages category"));

            // The calculation-basis and limit payroll categories are each looked up separately and
            // must exist.
            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.ValidCalculationBasisPayrollCategory,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_CALCULATION_BASIS_PAYROLL_CATEGORY,
                "Calculation Basis Payroll Category does not exist."));

            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.ValidLimitPayrollCategory,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_LIMIT_PAYROLL_CATEGORY,
                "Limit Payroll Category does not exist."));

            // Both account ids go through ForeignKeyRequired at Error level, which the messages
            // describe as an existence check. These rules are independent of the Warning rules
            // below on the same properties.
            Add(new BusinessRule(
                CommonBusinessRules.ForeignKeyRequired,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_ACCOUNT_ID,
                "Payable Account Id does not exist."));

            Add(new BusinessRule(
                CommonBusinessRules.ForeignKeyRequired,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_EXPENSE_ACCOUNT_ID,
                "Expense Account Id does not exist."));

            // AccountId carries a second rule at Warning severity that checks the account's kind,
            // so a non-liability account is flagged at Warning level rather than as an Error.
            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.IsLiabilityAccount,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Warning,
                PROPERTY_ACCOUNT_ID,
                "The account for accrued employer expenses is usually a liability account."));

            // ExpenseAccountId gets the same pairing: an expense-kind check at Warning level on
            // top of the Error-level foreign-key rule above.
            Add(new BusinessRule(
                ExpensePayrollCategoryValidation.IsExpenseAccount,
                VALNEVIK.Huxley.API.Core.Validation.Severity.Warning,
                PROPERTY_EXPENSE_ACCOUNT_ID,
                "The account for employer expenses paid is usually an expense account."));
        }
    }
}
