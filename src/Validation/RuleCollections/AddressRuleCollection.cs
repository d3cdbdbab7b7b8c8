/*
 * Declares the length limits for the text fields of an address-like entity by registering one rule
 * per field with the base rule collection when the collection is constructed. Each field gets a
 * single StringMaxLength rule at Error severity with the INVARIENT argument, keyed by a
 * property-name string and carrying the message users see. The collection keeps no state of its
 * own beyond the rules it adds, and all of its work happens in the constructor.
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

    public class AddressRuleCollection : RuleCollection<IAddress>
    {
        /// <summary>
        /// These property names are plain string literals, so renaming a member of IAddress does
        /// not update them, unlike the lambda-derived names in the other rule collections. Each
        /// literal has to be kept in step with the interface by hand.
        /// </summary>
        private const string PROPERTY_STREET = "Street";
        private const string PROPERTY_CITY = "City";
        private const string PROPERTY_STATE = "State";
        private const string PROPERTY_POSTAL_CODE = "PostalCode";
        private const string PROPERTY_COUNTRY = "Country";
        private const string PROPERTY_PHONE01 = "Phone01";
        private const string PROPERTY_PHONE02 = "Phone02";
        private const string PROPERTY_PHONE03 = "Phone03";
        private const string PROPERTY_FAX = "Fax";
        private const string PROPERTY_EMAIL = "Email";
        private const string PROPERTY_CCEMAIL = "CCEmail";
        private const string PROPERTY_WEB_ADDRESS = "WebAddress";
        private const string PROPERTY_SALUTATION = "Salutation";
        private const string PROPERTY_CONTACT_NAME = "ContactName";

        /// <summary>
        /// No length value is passed to any rule here. Figures such as 255, 10, 21, 4000, 15 and 25
        /// appear only in the message text, so changing a message does not by itself change what
        /// the rule checks.
        /// </summary>
        public AddressRuleCollection() : base()
        {
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_STREET, "Street should not have more than 255 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_CITY, "City should not have more than 255 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_STATE, "State should not have more than 255 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_POSTAL_CODE, "PostalCode should not have more than 10 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_COUNTRY, "Country should not have more than 255 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_PHONE01, "Phone01 should not have more than 21 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_PHONE02, "Phone02 should not have more than 21 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_PHONE03, "Phone03 should not have more than 21 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_FAX, "Fax should not have more than 21 characters.", INVARIENT));
            // Email and CCEmail carry the largest figure in this list, 4000, against 255 for the
            // other free-text fields.
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_EMAIL, "Email should not have more than 4000 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_CCEMAIL, "CCEmail should not have more than 4000 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_WEB_ADDRESS, "WebAddress should not have more than 255 characters.", INVARIENT));
            // Salutation and ContactName carry the smallest figures here, 15 and 25 characters.
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_SALUTATION, "Salutation should not have more than 15 characters.", INVARIENT));
            this.Add(new BusinessRule(StringMaxLength, Error, PROPERTY_CONTACT_NAME, "ContactName should not have more than 25 characters.", INVARIENT));
        }
    }
}
