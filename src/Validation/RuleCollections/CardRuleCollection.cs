/*
 * Builds the fixed set of validation rules applied to ICard entities. The constructor registers
 * each rule through the inherited Add. Each rule pairs a check from CommonBusinessRules or
 * CardValidation with a severity, the card property it reports against, a user-facing message and
 * the ACCOUNT_RIGHT rule type. The class keeps no other state, so each new instance registers the
 * same list in the same order.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardRuleCollection : RuleCollection<ICard>
    {
        /// <summary>
        /// These names are passed as the property argument of the rules below. Several rules share
        /// one constant, so changing its value moves all of that property's rules together.
        /// </summary>
        private const string PROPERTY_COMPANY_NAME = "CompanyName";
        private const string PROPERTY_NAME = "Name";
        private const string PROPERTY_NAME2 = "Name2";
        private const string PROPERTY_IDENTIFIER = "Identifier";
        private const string PROPERTY_IS_VISIBLE = "IsVisible";
        private const string PROPERTY_ASSIGNED_CURRENCY_ID = "AssignedCurrencyId";
        private const string PROPERTY_NOTES = "Notes";
        private const string PROPERTY_ADDRESSES = "Addresses";
        private const string PROPERTY_CUSTOM_FIELD_VALUES = "CustomFieldValues";
        private const string PROPERTY_CUSTOM_LIST_VALUES = "CustomListValues";
        private const string PROPERTY_TAGS = "Tags";
        private const string PROPERTY_CARD_IMAGE = "CardImage";

        /// <summary>
        /// All registration happens here, grouped by property, and every rule passes the
        /// ACCOUNT_RIGHT rule type.
        /// </summary>
        public CardRuleCollection()
        {
            // Each text property gets the generic length check first and then any card-specific
            // rule. The limits of 50, 30, 20, 15 and 255 appear only in the message text, because
            // no number is passed to StringMaxLength here. Editing a message therefore does not
            // change the limit that is enforced.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_COMPANY_NAME, "CompanyName should not have more than 50 characters.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // CompanyName and Name each carry a rule tied to one card type, Company and
            // Individual. A card of either type is checked for the naming field its type needs.
            Add(new BusinessRule(CardValidation.CompanyNameRequiredForCompany, Huxley.API.Core.Validation.Severity.Error, PROPERTY_COMPANY_NAME, "CompanyName should not be blank for Company card type.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_NAME, "Name should not have more than 30 characters.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.NameRequiredForIndividual, Huxley.API.Core.Validation.Severity.Error, PROPERTY_NAME, "Name should not be blank for Individual card type.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_NAME2, "Name2 should not have more than 20 characters.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Unlike the length check beside it, this rule is a Warning, so a Name2 on a Company
            // card is reported without Error severity.
            Add(new BusinessRule(CardValidation.Name2IgnoredForCompany, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_NAME2, "Name2 ignored for Company card type.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_IDENTIFIER, "Identifier should not have more than 15 characters.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Identifier carries four separate Error rules: length, uniqueness, no leading spaces
            // and no trailing spaces. One bad value can be reported by more than one of them.
            Add(new BusinessRule(CardValidation.IdentifierIsUnique, Huxley.API.Core.Validation.Severity.Error, PROPERTY_IDENTIFIER, "Identifier must be unique.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Huxley.API.Core.Validation.Severity.Error, PROPERTY_IDENTIFIER, "Identifier cannot contain leading spaces.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Huxley.API.Core.Validation.Severity.Error, PROPERTY_IDENTIFIER, "Identifier cannot contain trailing spaces.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            // This is a Warning only, so an invisible card is still accepted but produces the
            // message about Select From List.
            Add(new BusinessRule(CardValidation.IsVisibleIsFalseWarning, Huxley.API.Core.Validation.Severity.Warning, PROPERTY_IS_VISIBLE, "Inactive card will no longer display in Select From List options.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            Add(new BusinessRule(CardValidation.AssignedCurrencyIdIsValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ASSIGNED_CURRENCY_ID, "Card must have a valid AssignedCurrencyId", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_NOTES, "Notes should not have more than 255 characters.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // The collection properties get count limits of 5 addresses, 10 tags, 3 custom list
            // values and 3 custom field values. As with the string lengths, those counts exist
            // only in the messages and are not passed here.
            Add(new BusinessRule(CardValidation.AddressesMaxCount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_ADDRESSES, "Maximum number of Addresses per card is 5.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.TagsMaxCount, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TAGS, "Maximum number of Tags per card is 10.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // Tags, CustomListValues and CustomFieldValues each carry two rules on the same
            // property name: a count limit and a content check. A single collection can therefore
            // be reported by both.
            Add(new BusinessRule(CardValidation.TagIdIsValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_TAGS, "Card must have a valid TagId.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.CustomListValuesMax, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CUSTOM_LIST_VALUES, "Maximum number of CustomListValues per card is 3.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.CustomListValueIdIsValid, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CUSTOM_LIST_VALUES, "Card must have a valid CustomListValueId.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.CustomFieldValuesMax, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CUSTOM_FIELD_VALUES, "Maximum number of CustomFieldValues per card is 3.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            Add(new BusinessRule(CardValidation.CustomFieldValuesNoDuplicateIndex, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CUSTOM_FIELD_VALUES, "CustomFieldValues should not have duplicate index.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // This is the only rule in the collection that passes two more arguments, the
            // FILE_TOO_LARGE validation code and false. Every other rule uses the shorter
            // constructor form.
            Add(new BusinessRule(CardValidation.ImageMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CARD_IMAGE, "The card image file size is too big.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT, ValidationCodes.FILE_TOO_LARGE, false));

        }
    }
}
