/*
 * Registers the checks for the account reference of a bank feed rule. The AccountId must be
 * present and must refer to an existing bank feed account, and both checks report at Error
 * severity.
 */
using static VALNEVIK.Huxley.API.Core.Validation.RuleType;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using System.Linq.Expressions;
    using static VALNEVIK.Huxley.API.Core.Validation.Severity;
    using static VALNEVIK.Huxley.ValidationFramework.CommonBusinessRules;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.API.BankFeeds;
    public class BankFeedRuleAccountRuleCollection : RuleCollection<IBankFeedRuleAccount>
    {
        /// <summary>
        /// Derived from a lambda over AccountId rather than written as a literal. Because the field
        /// is static readonly, it is computed once for the type.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName((IBankFeedRuleAccount e) => e.AccountId);

        public BankFeedRuleAccountRuleCollection() : base()
        {
            this.Add(new BusinessRule(ForeignKeyRequired, Error, PROPERTY_ACCOUNT_ID, "BankFeedAccount must be selected", INVARIENT));
            this.Add(new BusinessRule(BankFeedRuleAccountValidation.BankFeedAccountIdExists, Error, PROPERTY_ACCOUNT_ID, "BankFeedAccount must exist", INVARIENT));
        }

    }
}
