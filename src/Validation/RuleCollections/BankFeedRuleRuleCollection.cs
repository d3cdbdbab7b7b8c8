/*
 * Validates a bank feed rule as a whole: its name, memo, category and card. The name carries five
 * rules covering presence, length, leading spaces, trailing spaces and uniqueness, while the memo
 * has only a length limit. As their messages state, the category and card rules depend on other
 * settings of the rule: a category preference, whether the rule is for invoices, bills or spend
 * money, and the taxable payments reporting flag. Every rule here reports at Error severity.
 */
using static VALNEVIK.Huxley.API.Core.Validation.RuleType;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.BankFeeds;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;
    using static VALNEVIK.Huxley.API.Core.Validation.Severity;
    using static VALNEVIK.Huxley.ValidationFramework.CommonBusinessRules;

    public class BankFeedRuleRuleCollection : RuleCollection<IBankFeedRule>
    {
        private static readonly string PROPERTY_NAME = ObjectDescriber.GetName((IBankFeedRule e) => e.Name);
        private static readonly string PROPERTY_MEMO = ObjectDescriber.GetName((IBankFeedRule e) => e.Memo);
        private static readonly string PROPERTY_CATEGORY_ID = ObjectDescriber.GetName((IBankFeedRule e) => e.CategoryId);
        private static readonly string PROPERTY_CARD_ID = ObjectDescriber.GetName((IBankFeedRule e) => e.CardId);

        public BankFeedRuleRuleCollection()
        {
            // These name rules and the memo rule omit the INVARIENT argument that the category and
            // card rules pass.
            Add(new BusinessRule(StringRequired, Error, PROPERTY_NAME, "Rule Name field cannot be blank"));
            Add(new BusinessRule(StringMaxLength, Error, PROPERTY_NAME, "Rule Name should not have more than 255 characters."));
            Add(new BusinessRule(StringNoLeadingSpaces, Error, PROPERTY_NAME, "Rule Name cannot contain leading spaces."));
            Add(new BusinessRule(StringNoTrailingSpaces, Error, PROPERTY_NAME, "Rule Name cannot contain trailing spaces."));
            // The uniqueness check is registered last among the name rules, after the format
            // checks on the same property.
            Add(new BusinessRule(BankFeedRuleValidation.NameMustBeUnique, Error, PROPERTY_NAME, "Rule Name is already exists."));

            Add(new BusinessRule(StringMaxLength, Error, PROPERTY_MEMO, "Memo should not have more than 255 characters."));
            Add(new BusinessRule(CategoryIdExists, Error, PROPERTY_CATEGORY_ID, "CategoryId must exist", INVARIENT));
            Add(new BusinessRule(BankFeedRuleValidation.ValidateCategoryRequired, Error, PROPERTY_CATEGORY_ID, "Category required since Use Category Preference is checked", INVARIENT));
            // Four separate rules report against CardId. A failure in any of them, whether it
            // concerns invoices, bills or taxable payments reporting, is therefore shown on the
            // card field.
            Add(new BusinessRule(BankFeedRuleValidation.CardRequiredforInvoice, Error, PROPERTY_CARD_ID, "Card required for Invoice Rule", INVARIENT));
            Add(new BusinessRule(BankFeedRuleValidation.CardRequiredforBill, Error, PROPERTY_CARD_ID, "Card required for Bill Rule", INVARIENT));
            Add(new BusinessRule(BankFeedRuleValidation.SupplierRequiredForTaxablePaymentsReporting, Error, PROPERTY_CARD_ID, "Supplier required when taxable payments reporting set to true", INVARIENT));
            Add(new BusinessRule(BankFeedRuleValidation.TaxablePaymentsReportingMustBeNullForNonSpendMoney, Error, PROPERTY_CARD_ID, "Taxable payments must be set to NULL for non-SpendMoney rules", INVARIENT));
        }
    }
}
