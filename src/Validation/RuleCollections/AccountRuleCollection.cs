/*
 * Sets up the business rules for IAccount entities. The string constants name the account
 * properties that rules report against, and several rules share a single constant. The constructor
 * adds each rule in turn, pairing a check from AccountValidation or CommonBusinessRules with a
 * severity and a message. The rules cover type and identifier, string lengths, tax code and
 * currency, opening balance, visibility, switching an account to a header, level limits, sub type
 * and the parent account. Two rules are warnings and both concern Bank/Credit accounts; every
 * other rule is an error.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    public class AccountRuleCollection: RuleCollection<IAccount>
    {
        // Properties names.
        private const string PROPERTY_SUB_ACCT_TYPE = "SubType";
        /// <summary>
        /// Each constant is passed to the rules below as the property name the rule reports
        /// against, so a rule is tied to its property only through these strings.
        /// </summary>
        private const string PROPERTY_ACCT_TYPE = "AccountType";
        private const string PROPERTY_IDENTIFIER = "Identifier";
        private const string PROPERTY_ACCT_NAME = "AccountName";
        private const string PROPERTY_ACCT_LINK_CODE = "AccountantLinkCode";
        private const string PROPERTY_ACCT_DESC = "AccountDescription";
        /// <summary>
        /// Every rule attached to TaxCodeId or ForeignCurrencyId is an error. The currency property
        /// has four rules, one on whether a currency is allowed at all and three that block
        /// changing it.
        /// </summary>
        private const string PROPERTY_LINKED_TAXCODE = "TaxCodeId";
        private const string PROPERTY_LINKED_CURRENCY = "ForeignCurrencyId";
        /// <summary>
        /// IsHeader has more rules than any other property here. They are the profit split rule,
        /// the whole header block, the Bank/Credit warning and the payroll category rule.
        /// </summary>
        private const string PROPERTY_IS_HEADER = "IsHeader";
        private const string PROPERTY_BANKING_DETAILS = "BankingDetails";
        /// <summary>
        /// Level is checked by three rules: the level 1 rule and the separate minimum and maximum
        /// rules.
        /// </summary>
        private const string PROPERTY_LEVEL = "Level";
        private const string PROPERTY_OPEN_BALANCE = "OpeningBalance";
        /// <summary>
        /// ParentPtr is used only by the three parent rules at the end of the constructor.
        /// </summary>
        private const string PROPERTY_PARENT_PTR = "ParentPtr";
        private const string PROPERTY_IS_VISIBLE = "IsVisible";

        /// <summary>
        /// All rules are added here, so every new instance holds the same fixed list, and this
        /// class never adds to it afterwards.
        /// </summary>
        public AccountRuleCollection()
        {
            // Is account header/details change on profit split.
            this.Add(new BusinessRule(AccountValidation.ValidationAccountHeaderDetailChangeForProfitSplit, Severity.Error, PROPERTY_IS_HEADER, "Cannot change account header/details on profit split"));
            // Check to see if sub type has been set.
            this.Add(new BusinessRule(AccountValidation.TestSubTypeUnknown, Severity.Error, PROPERTY_SUB_ACCT_TYPE, "You must select a SubType"));
            // Check to see if acct type has been set.
            this.Add(new BusinessRule(AccountValidation.TestAccountTypeUnknown, Severity.Error, PROPERTY_ACCT_TYPE, "You must select a AccountType"));
            // Check if identifier is unique.
            this.Add(new BusinessRule(AccountValidation.ValidationIdentifierIsUnique, Severity.Error, PROPERTY_IDENTIFIER, "Identifier must be unique"));

            // Validate identifier string that is an AlphaAccountIdentifier (numeric and header)
            this.Add(new BusinessRule(AccountValidation.ValidationNonAlphaNumericIdentifierFormat, Severity.Error, PROPERTY_IDENTIFIER, "Identifier format is invalid"));

            // Validate identifier string that is an AlphaNumericAccountIdentifier
            this.Add(new BusinessRule(AccountValidation.ValidationAlphaNumericIdentifierFormat, Severity.Error, PROPERTY_IDENTIFIER, "Identifier must be between 1 and 10 characters."));

            // String max length tests.
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACCT_NAME, "Account Name must be less than 30 characters."));
            // The link code and the description reuse the same StringMaxLength check as the
            // account name. No limit is passed in these calls, only the property name and the
            // message that states the limit.
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACCT_LINK_CODE, "Accountant Link code must be less than 30 characters."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACCT_DESC, "Account Description must be less than 255 characters."));

            // Validation on linked to TaxCode.
            this.Add(new BusinessRule(AccountValidation.ValidationIsTaxCodeSet, Severity.Error, PROPERTY_LINKED_TAXCODE, "All detail accounts must contain a taxcode."));
            // Validation on linked to Currency.
            this.Add(new BusinessRule(AccountValidation.ValidationCurrencyAllowed, Severity.Error, PROPERTY_LINKED_CURRENCY, "Currency shouldn't be entered for various reasons."));
            // Validation if we're trying to change a currency when it's linked to accounts
            this.Add(new BusinessRule(AccountValidation.ValidationCantChangeCurrencyIfLinkedAccount, Severity.Error, PROPERTY_LINKED_CURRENCY, "Can't change a currency if the account is used as a linked account."));
            // The currency change rules are split by what the account is linked to: as a linked
            // account, to a tax code, or to a transaction. Each has its own message on the same
            // property.
            this.Add(new BusinessRule(AccountValidation.ValidationCantChangeCurrencyIfLinkedTaxCode, Severity.Error, PROPERTY_LINKED_CURRENCY, "Can't change a currency if it's linked to a taxcode."));
            this.Add(new BusinessRule(AccountValidation.ValidationCantChangeCurrencyIfLinkedTransaction, Severity.Error, PROPERTY_LINKED_CURRENCY, "Can't change a currency if it's linked to a Transaction."));

            // Validation for openning balance
            this.Add(new BusinessRule(AccountValidation.ValidationOpeningBalance, Severity.Error, PROPERTY_OPEN_BALANCE, "Beginning balances from a previous financial year may not be changed for P&L accounts."));
            // The opening balance rules each cover a different case: prior-year balances of P&L
            // accounts, the current earnings account and, after the visibility rule, the
            // historical balancing account.
            this.Add(new BusinessRule(AccountValidation.ValidationOpeningBalanceCurrentEarnings, Severity.Error, PROPERTY_OPEN_BALANCE, "Can't change current earnings account opening balance"));
            
            // Validation for not allowed is visible flag change
            this.Add(new BusinessRule(AccountValidation.ValidationIsVisblePropertyChanged, Severity.Error, PROPERTY_IS_VISIBLE, "Can't change account IsVisbile flag"));
            // This rule sits under the visibility comment but is attached to OpeningBalance, so it
            // belongs with the opening balance rules above.
            this.Add(new BusinessRule(AccountValidation.ValidationOpeningBalanceHistoricalBalancing, Severity.Error, PROPERTY_OPEN_BALANCE, "Can't change current historical balancing account opening balance"));

            // Validation for header
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedTaxCode, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if the account is used as a tax code linked account."));
            // Each condition that blocks a switch to header is its own rule with its own message,
            // so a failure names the specific link involved, such as transactions, a template,
            // inventory, a card or a job.
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedTransactions, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if linked transactions"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedTemplate, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if linked to template"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedInventory, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if linked inventory"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderCurrentBalance, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if current balance"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedCard, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if used on card"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedJobBudget, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if used on job budget"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedJobBalance, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if used on job balance"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderIsLinkedAccount, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if linked account"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderBudgets, Severity.Error, PROPERTY_IS_HEADER, "Can't change account with budgets to a header"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderRegisterValues, Severity.Error, PROPERTY_IS_HEADER, "Can't change account with register values to a header"));
            // The message mentions level 4 accounts, but the level limit itself is decided inside
            // AccountValidation and not in this call.
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLevel, Severity.Error, PROPERTY_IS_HEADER, "Can't change level 4 account to a header"));
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderLinkedTimeBillingActivity, Severity.Error, PROPERTY_IS_HEADER, "Can't change to header if used on timebilling activity"));
            // This is the last rule in the header error block. It ties header/detail changes to
            // the UseAlphaAccountIdentifier flag and comes just before the header warning.
            this.Add(new BusinessRule(AccountValidation.ValidationHeaderCannotChange, Severity.Error, PROPERTY_IS_HEADER, "Cannot change account header/detail when the UseAlphaAccountIdentifier flag is ON"));
            ////  Warnings HAVE to go after the errors to prevent the UI showing warning dialogs that will then fail on saving.
            this.Add(new BusinessRule(AccountValidation.ValidationBankCreditSubTypeToHeader, Severity.Warning, PROPERTY_IS_HEADER, "Changing account type of Credit Account to header will clear any account Banking information"));

            // Validation for level range.
            this.Add(new BusinessRule(AccountValidation.ValidationLevel, Severity.Error, PROPERTY_LEVEL, "Only system header accounts can be level 1"));

            // Validation for banking account
            this.Add(new BusinessRule(AccountValidation.ValidationBankCreditSubType, Severity.Error, PROPERTY_SUB_ACCT_TYPE, "Bank/Credit Account type rules"));

            // Validation for conversion
            this.Add(new BusinessRule(AccountValidation.ValidationBankCreditSubTypeWasBankorCreditWarning, Severity.Warning, PROPERTY_SUB_ACCT_TYPE, "Change Bank/Credit Account type will remove back details"));

            // Validation for level range
            this.Add(new BusinessRule(AccountValidation.ValidationMinLevel, Severity.Error, PROPERTY_LEVEL, "Level less than minimum"));
            // Minimum and maximum level are separate rules, each with its own message, for the low
            // side and the high side of the allowed range.
            this.Add(new BusinessRule(AccountValidation.ValidationMaxLevel, Severity.Error, PROPERTY_LEVEL, "Level more than maximum"));
            // The payroll category rule reports against IsHeader like the header block, even
            // though it is listed among the level rules.
            this.Add(new BusinessRule(AccountValidation.ValidationLinkedToPayrollCategory, Severity.Error, PROPERTY_IS_HEADER, "An account linked to a payroll category cannot be a section header"));
            // DecimalPrecision is a shared check applied here to OpeningBalance, which makes it
            // the fourth rule on that property.
            this.Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_OPEN_BALANCE, "Decimal precision is incorrect."));

            // Validation for Banking subtype change
            this.Add(new BusinessRule(AccountValidation.ValidateSubtypeChangeOnLinkedBankAccount, Severity.Error, PROPERTY_SUB_ACCT_TYPE, "Cannot change the Account Sub Type on an account Linked to a Bank Account."));
            // Both sub type change rules report against SubType, alongside the unknown sub type
            // rule and the Bank/Credit rules above.
            this.Add(new BusinessRule(AccountValidation.ValidateSubtypeChangeOnLinkedAccount, Severity.Error, PROPERTY_SUB_ACCT_TYPE, "Cannot change the Account Sub Type on an account used as default account."));

            // Validation for Parent
            this.Add(new BusinessRule(AccountValidation.ValidateAccountIsNotParent, Severity.Error, PROPERTY_PARENT_PTR, "Account cannot be its own parent."));
            // The first two parent rules cover an account being its own parent and a system
            // account having a parent at all.
            this.Add(new BusinessRule(AccountValidation.ValidateSystemAccountDoesNotHaveParent, Severity.Error, PROPERTY_PARENT_PTR, "System account cannot not have parent account."));
            // The alphanumeric parent rule requires a header parent of the same type one level
            // lower, as its message states.
            this.Add(new BusinessRule(AccountValidation.ValidateAlphaNumericAccountParent, Severity.Error, PROPERTY_PARENT_PTR, "Parent account must be a header account of the same type and one level lower for alphanumeric accounts."));
        }
    }
}
