/*
 * Registers the rules that check an ITaxCode. The constructor adds several groups in a fixed
 * order: format checks on the code and description, and TaxCodeValidation checks on uniqueness,
 * type, linked card, rate, consolidated children, threshold and the collected and paid accounts.
 * Shared checks from CommonBusinessRules are mixed in. Most rules are errors. The exceptions are
 * warnings: those raised when a change affects a code already used on transactions, the sub tax
 * code notice, and the two account type checks. Each rule is keyed to one of the property-name
 * constants below, and some omit the RuleType argument.
 */
using System;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.ITaxCode">ITaxCode</see>.
    /// </summary>
    public class TaxCodeRuleCollection : RuleCollection<ITaxCode>
    {
        #region Fields

        /// <summary>
        /// These names are plain strings, unlike the expression-based names in other collections,
        /// so they must be kept matching the ITaxCode property names by hand; the compiler will not
        /// catch a rename.
        /// </summary>
        private const string PROPERTY_CODE = "Code";
        private const string PROPERTY_DESCRIPTION = "Description";
        private const string PROPERTY_CODETYPE = "CodeType";
        private const string PROPERTY_CHILDREN = "Children";
        /// <summary>
        /// The account and card constants name the Id properties, so failures for accounts and the
        /// linked card are filed against the identifiers.
        /// </summary>
        private const string PROPERTY_COLLECTEDACCOUNT = "CollectedAccountId";
        private const string PROPERTY_PAIDACCOUNT = "PaidAccountId";
        private const string PROPERTY_LINKCARDID = "LinkedCardId";
        private const string PROPERTY_RATE = "Rate";
        private const string PROPERTY_THRESHOLD = "Threshold";
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxCodeRuleCollection"/> class.
        /// </summary>
        public TaxCodeRuleCollection()
        {
            //STRING REQUIRED
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error,
                PROPERTY_CODE, "TaxCode required ", RuleType.DataIntegrityRule));
            // STRING NO LEADING SPACES
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error,
                PROPERTY_CODE, "TaxCode cannot have leading spaces ", RuleType.DataIntegrityRule));

            // STRING NO TRAILING SPACES
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error,
                PROPERTY_CODE, "TaxCode cannot have trailing spaces ", RuleType.DataIntegrityRule));

            // MAX STRING LENGTH 
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error,
                PROPERTY_CODE, "MaximumLength"));

            // Two checks cover changes to the code. A system tax code may not change its code at
            // all, which is an error. Changing the code of any tax code already used on
            // transactions only raises a warning.
            Add(new BusinessRule(TaxCodeValidation.TestChangeSystemTaxCode,Severity.Error,PROPERTY_CODE,
                    "Code cannot be changed for system taxcodes."));
            Add(new BusinessRule(TaxCodeValidation.TestCodeUsedOnTransactions, Severity.Warning,
                PROPERTY_CODE, "Warning if code change and existing transactions using tax code"));

            // The description is checked with StringNotNull where the code uses StringRequired;
            // keep that difference in mind when changing either.
            Add(new BusinessRule(CommonBusinessRules.StringNotNull, Severity.Error,
                PROPERTY_DESCRIPTION, "TaxCode Description not null", RuleType.DataIntegrityRule));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error,
                PROPERTY_DESCRIPTION, "TaxCode Description length"));

            // Uniqueness of the code is tested by TaxCodeValidation after the format checks on the
            // same property.
            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeUnique, Severity.Error
                , PROPERTY_CODE, "Unique Code", RuleType.DataIntegrityRule));

            // All three type rules are errors. An unknown type is rejected, the type cannot be
            // changed, and the type is checked against its use on transactions. The code and rate
            // change checks are stricter only for system codes.
            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeTypeUnknown, Severity.Error,
                PROPERTY_CODETYPE, "Type cannot be unknown.",RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeChangeType, Severity.Error
                , PROPERTY_CODETYPE, "Type cannot be changed."));

            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeTypeUsedOnTransactions, Severity.Error
                , PROPERTY_CODETYPE, "Type used on transactions", RuleType.DataIntegrityRule));

            // The linked card is tested three ways: its card type, whether this tax code allows a
            // linked card at all, and whether the card id exists through the shared CardIdExists
            // check.
            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeLinkedCardType, Severity.Error
                , PROPERTY_LINKCARDID, "Linked Can only be supplier.", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeLinkedCardNotAllowed, Severity.Error
                , PROPERTY_LINKCARDID, "Linked card not allowed.", RuleType.DataIntegrityRule));

            Add(new BusinessRule(CommonBusinessRules.CardIdExists, Severity.Error, PROPERTY_LINKCARDID,
                "Linked supplier doest not exists.", RuleType.DataIntegrityRule));

            // The rate minimum goes through the double check, while precision at the end of this
            // group uses the decimal check.
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_RATE,
                "Tax rate must be greater than 0", RuleType.DataIntegrityRule));

            // System tax codes may not change their rate at all. For other codes, a rate change
            // while transactions use the code only produces the warning that follows.
            Add(new BusinessRule(TaxCodeValidation.TestTaxRateChangeSystemTaxCode, Severity.Error, PROPERTY_RATE,
                "Cannot change system tax code rate"));


            Add(new BusinessRule(TaxCodeValidation.TestRateUsedOnTransactions, Severity.Warning,
                PROPERTY_RATE, "Warning if rate change and existing transactions using tax code"));

            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_RATE,
                      "TaxCode rate precision incorrect", RuleType.DataIntegrityRule));

            // Most rules on Children concern consolidated codes. They need the right number of sub
            // codes, each sub code must exist, and none may repeat or be the code itself. At most
            // one may be luxury car tax, and each must be of a valid type.
            Add(new BusinessRule(TaxCodeValidation.TestTaxCodeConsolidatedRequired, Severity.Error, PROPERTY_CHILDREN,
                "Number of Consolidated TaxCodes", RuleType.DataIntegrityRule));

            // The threshold has its own property, and per the message only a luxury car tax code
            // may set it.
            Add(new BusinessRule(TaxCodeValidation.TaxCodeThresholdNotAllowed, Severity.Error, PROPERTY_THRESHOLD,
                "Only luxury car tax can set the threshold.", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedSubTaxCodeExists, Severity.Error, 
                PROPERTY_CHILDREN, "Consolidated sub tax code must exist", RuleType.DataIntegrityRule));
   
            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedSubTaxCodeDuplicated, Severity.Error, PROPERTY_CHILDREN, 
                "Consolidated elements not unique", RuleType.DataIntegrityRule));

            // For example, a consolidated code that lists itself among its children fails this
            // rule.
            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedSubTaxcode, Severity.Error, PROPERTY_CHILDREN,
                "Consolidated tax code can not be a sub tax code of itself", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedLuxuryCarTaxIncludedTwice, Severity.Error, PROPERTY_CHILDREN,
                "Consolidated can only have one luxury car tax sub tax code.", RuleType.DataIntegrityRule));
            
            // This warning tells the user that changing sub tax codes leaves existing transactions
            // as they are.
            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedSubTaxcodeTransactionWarning, Severity.Warning, PROPERTY_CHILDREN,
                "Changing sub taxcodes will not affect existing transactions."));

            Add(new BusinessRule(TaxCodeValidation.TestConsolidatedSubTaxcodeType, Severity.Error, PROPERTY_CHILDREN,
                "Sub taxcode type for the consolidated code is not valid.", RuleType.DataIntegrityRule));
            #region tax code account rules

            // Collected account
            Add(new BusinessRule(TaxCodeValidation.TestTaxCollectedAccountRequired, Severity.Error,
                PROPERTY_COLLECTEDACCOUNT, "TaxCodeCollectedAccount present", RuleType.DataIntegrityRule));

            // The collected account uses five rules. It must be present where required and must
            // exist through the shared AccountIdExists check. It is rejected where not allowed.
            // Its account type gets a warning, and a change while transactions use the code also
            // gets a warning.
            Add(new BusinessRule(CommonBusinessRules.AccountIdExists, Severity.Error,
                PROPERTY_COLLECTEDACCOUNT, "TaxCodeCollectedAccount does not exists", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestTaxCollectedAccountNotAllowed, Severity.Error,
                PROPERTY_COLLECTEDACCOUNT, "TaxCodePaidAccount present", RuleType.DataIntegrityRule));

            // Account type mismatches are warnings here, while presence and existence failures are
            // errors.
            Add(new BusinessRule(TaxCodeValidation.TestTaxCollectedAccountType, Severity.Warning,
                PROPERTY_COLLECTEDACCOUNT, "TaxCodeCollectedAccount Type", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestCollectedAccountUsedOnTransactions, Severity.Warning,
                PROPERTY_COLLECTEDACCOUNT, "Warning if collected account change and existing transactions using tax code"));


            // Paid account
            Add(new BusinessRule(TaxCodeValidation.TestTaxPaidAccountRequired, Severity.Error,
                PROPERTY_PAIDACCOUNT, "TaxCodePaidAccount present", RuleType.DataIntegrityRule));

            // The paid account rules repeat the collected account pattern in the same order and
            // with the same severities; keep the two groups aligned when adding a check.
            Add(new BusinessRule(CommonBusinessRules.AccountIdExists, Severity.Error,
                PROPERTY_PAIDACCOUNT, "TaxCodePaidAccount does not exists", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestTaxPaidAccountNotAllowed, Severity.Error,
                PROPERTY_PAIDACCOUNT, "TaxCodePaidAccount present", RuleType.DataIntegrityRule));

            Add(new BusinessRule(TaxCodeValidation.TestTaxPaidAccountType, Severity.Warning,
                PROPERTY_PAIDACCOUNT, "TaxCodePaidAccount Type", RuleType.DataIntegrityRule));

            // This is the last rule added, closing the account group.
            Add(new BusinessRule(TaxCodeValidation.TestPaidAccountUsedOnTransactions, Severity.Warning,
                PROPERTY_PAIDACCOUNT, "Warning if paid account change and existing transactions using tax code"));
            #endregion tax code account rules
        }

        #endregion Constructors
    }
}
