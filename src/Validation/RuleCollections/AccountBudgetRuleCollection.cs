/*
 * Builds the server-only Error rules for an IAccountBudget entity. The account id must refer to an
 * existing account, the year has a lower bound, and the month has both a lower and an upper bound.
 * The amount's decimal precision is also checked.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using API = VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    public class AccountBudgetRuleCollection : RuleCollection<VALNEVIK.Huxley.API.Entities.IAccountBudget>
    {
        /// <summary>
        /// ObjectDescriber.GetName takes a property-access lambda, and its second type argument is
        /// that property's type (int here, decimal for Amount). These static readonly names are
        /// worked out once per type, and renaming a property on IAccountBudget breaks the build
        /// here rather than leaving a stale string.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNTID = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IAccountBudget, int>(r => r.AccountId);
        private static readonly string PROPERTY_YEAR = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IAccountBudget, int>(r => r.Year);
        private static readonly string PROPERTY_MONTH = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IAccountBudget, int>(r => r.Month);
        private static readonly string PROPERTY_AMOUNT = VALNEVIK.Huxley.Utilities.Reflection.ObjectDescriber.GetName<VALNEVIK.Huxley.API.Entities.IAccountBudget, decimal>(r => r.Amount);

        public AccountBudgetRuleCollection()
            : base()
        {
            this.Add(new BusinessRule(AccountBudgetValidation.AccountIdExists, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_YEAR, "Year is out of range.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            // Month has two rules, a minimum and a maximum check, so it is bounded on both sides.
            // Year has only the minimum check above.
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_MONTH, "Year is out of range.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_MONTH, "Year is out of range.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_AMOUNT, "Decimal precision is incorrect.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
        }
    }
}
