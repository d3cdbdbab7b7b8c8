/*
 * Sets up the business rules for an IAccountPair, which joins a primary account to a secondary
 * account. The constructor adds each rule to the inherited collection. Each rule pairs a check
 * from CommonBusinessRules or AccountPairValidation with a severity, the property it reports
 * against and a message. Most entries are errors. The default tax code, classification, accountant
 * link code and banking information checks are added as warnings instead. This file only builds
 * the list of rules and does not run any check itself.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    public class AccountPairRuleCollection : RuleCollection<IAccountPair>
    {
        /// <summary>
        /// Every rule in this collection is attached to one of these two foreign key properties, so
        /// these strings are the only property names used here.
        /// </summary>
        private const string PropertyPrimaryAccountid = "PrimaryAccountId";
        private const string PropertySecondaryAccountid = "SecondaryAccountId";
        public AccountPairRuleCollection()
        {
            // ForeignKeyRequired is a shared check that is registered once per id, each time with
            // its own message, so a missing primary id and a missing secondary id are reported
            // separately.
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PropertyPrimaryAccountid, "Primary account required"));
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PropertySecondaryAccountid, "Secondary account required"));

            // AccountIdExists follows the same pattern, with one registration and one message for
            // each side of the pair.
            this.Add(new BusinessRule(CommonBusinessRules.AccountIdExists, Severity.Error, PropertyPrimaryAccountid, "Primary Account must exist"));
            this.Add(new BusinessRule(CommonBusinessRules.AccountIdExists, Severity.Error, PropertySecondaryAccountid, "Secondary Account must exist"));

            // Checks that compare the two accounts as a whole are registered once, against the
            // primary id, as is this one.
            this.Add(new BusinessRule(AccountPairValidation.AccountNotCombinedWithItself, Severity.Error, PropertyPrimaryAccountid, "Primary and secondary accounts have to be different"));

            this.Add(new BusinessRule(AccountPairValidation.AccountsMustBothBeLocalCurrency, Severity.Error, PropertyPrimaryAccountid, "Primary and secondary accounts must be local currency accounts"));

            // NotHeaderAccount is added twice, once per id, so either account being a header is
            // reported against that account's own property.
            this.Add(new BusinessRule(AccountPairValidation.NotHeaderAccount, Severity.Error, PropertyPrimaryAccountid, "Primary account must not be header accounts"));
            this.Add(new BusinessRule(AccountPairValidation.NotHeaderAccount, Severity.Error, PropertySecondaryAccountid, "Secondary account must not be header accounts"));

            // Inactivity is checked on the primary side only, and the linked account check that
            // follows is on the secondary side only.
            this.Add(new BusinessRule(AccountPairValidation.PrimaryAccountNotInactive, Severity.Error, PropertyPrimaryAccountid, "Primary account cannot be inactive"));

            this.Add(new BusinessRule(AccountPairValidation.SecondaryAccountNotLinked, Severity.Error, PropertySecondaryAccountid, "Secondary account cannot be linked account"));

            // TypesAreCompatible is registered for both ids with the same message, so an
            // incompatible pair is flagged on both properties rather than on just one.
            this.Add(new BusinessRule(AccountPairValidation.TypesAreCompatible, Severity.Error, PropertySecondaryAccountid, "Primary and Secondary accounts must be of compatible types"));
            this.Add(new BusinessRule(AccountPairValidation.TypesAreCompatible, Severity.Error, PropertyPrimaryAccountid, "Primary and Secondary accounts must be of compatible types"));

            // The rules from here through the banking details rule use Severity.Warning, and each
            // of them is attached to the secondary id.
            this.Add(new BusinessRule(AccountPairValidation.DefaultTaxCodeDiffers, Severity.Warning, PropertySecondaryAccountid, "Default tax code differs"));

            this.Add(new BusinessRule(AccountPairValidation.ClassificationStatementCashFlowDiffers, Severity.Warning, PropertySecondaryAccountid, "Classification differs warning"));
            this.Add(new BusinessRule(AccountPairValidation.AccountantLinkCodeAttached, Severity.Warning, PropertySecondaryAccountid, "Accountant link code attached"));
            this.Add(new BusinessRule(AccountPairValidation.ContainsBankingInformation, Severity.Warning, PropertySecondaryAccountid, "Banking details will be lost"));
            // The bank feed rules switch back to Error and are split into separate primary and
            // secondary checks that share one message, so each failure points at the id of the
            // account that has the feed.
            this.Add(new BusinessRule(AccountPairValidation.PrimaryCannotContainBankFeedInformation, Severity.Error, PropertyPrimaryAccountid, "Bank Feed Accounts cannot be merged"));
            this.Add(new BusinessRule(AccountPairValidation.SecondaryCannotContainBankFeedInformation, Severity.Error, PropertySecondaryAccountid, "Bank Feed Accounts cannot be merged"));
        }
    }
}
