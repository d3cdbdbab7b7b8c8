/*
 * Builds the validation rules for a payment summary provider's details: company name, two street
 * address lines, city, state, postcode and country. Property names are resolved once into static
 * strings. The constructor then adds one BusinessRule per check, each pairing a rule method, a
 * severity, the property it applies to and the message reported on failure. Generic string and
 * pattern checks come from CommonBusinessRules, and value-specific ones from
 * PaymentSummaryProviderDetailsValidation. Every rule here is added at Error severity, and none
 * passes a RuleType.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// The attribute and the base class both name IPaymentSummaryProviderDetails, so change them
    /// together if the entity type ever changes.
    /// </summary>
    [RegisterHuxleyValidationManager( typeof( IPaymentSummaryProviderDetails ))]
    public class PaymentSummaryProviderDetailsRuleCollection : RuleCollection<IPaymentSummaryProviderDetails>
    {
        #region PROPERTY_<NoCamelCaseNeeded>

        /// <summary>
        /// Each name is taken from a lambda that selects the member, so it follows the interface
        /// rather than hand-typed text. Being static readonly, each is computed once for the type,
        /// not once per collection instance.
        /// </summary>
        private static readonly string PROPERTY_COMPANY_NAME = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.CompanyName);

        private static readonly string PROPERTY_STREET_ADDRESS1 = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.StreetAddress1);

        private static readonly string PROPERTY_STREET_ADDRESS2 = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.StreetAddress2);

        private static readonly string PROPERTY_CITY = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.City);

        private static readonly string PROPERTY_STATE = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.State);

        private static readonly string PROPERTY_POSTCODE = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.Postcode);

        private static readonly string PROPERTY_COUNTRY = ObjectDescriber.GetName<IPaymentSummaryProviderDetails, string>(b => b.Country);

        #endregion <PROPERTY_>

        public PaymentSummaryProviderDetailsRuleCollection()
        {
            #region Required

            // In this required group, StreetAddress2 and Country get no required rule, so only
            // their length and pattern rules apply to them.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_COMPANY_NAME, "Company Name does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_STREET_ADDRESS1, "Street Address does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_CITY, "City does not exist."));
            // State carries five separate rules in this constructor: required, pattern, maximum
            // length, upper case and allowed value, each with its own message.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_STATE, "State does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_STATE, "Alpha characters only."));
            // Neither postcode rule is given a length or pattern in the call; only the messages
            // state the four-digit, numbers-only expectation. Postcode also has no maximum-length
            // rule below.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequiredLength, Severity.Error, PROPERTY_POSTCODE, "Postcode should be 4 digits."));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_POSTCODE, "Postcode contains only numbers."));

            #endregion Required

            #region Maximum Length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_COMPANY_NAME, "Company Name too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_STREET_ADDRESS1, "First Street Address too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_STREET_ADDRESS2, "Second Street Address too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CITY, "City/Suburb too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_STATE, "State too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_COUNTRY, "Country too long."));
            #endregion Maximum Length

            #region Case
            this.Add(new BusinessRule(CommonBusinessRules.UpperCaseRequired, Severity.Error, PROPERTY_STATE, "State should be upper case"));
            #endregion Case

            #region Valid Value

            // These checks call methods on PaymentSummaryProviderDetailsValidation instead of
            // CommonBusinessRules, so their logic lives there. Two of them are registered under
            // Country.
            this.Add(new BusinessRule(PaymentSummaryProviderDetailsValidation.ValidationAllowableState, Severity.Error, PROPERTY_STATE, "State is invalid"));
            this.Add(new BusinessRule(PaymentSummaryProviderDetailsValidation.ValidationAllowablePostcode, Severity.Error, PROPERTY_POSTCODE, "Postcode cannot be 9999"));
            this.Add(new BusinessRule(PaymentSummaryProviderDetailsValidation.ValidationCountryRequired, Severity.Error, PROPERTY_COUNTRY, "Country must exist if state is OTH"));
            this.Add(new BusinessRule(PaymentSummaryProviderDetailsValidation.ValidationAllowableCountry, Severity.Error, PROPERTY_COUNTRY, "Country cannot be Australia"));
            #endregion Valid Value

            #region Expression Match

            // The free-text fields reuse one pattern rule method with different messages, and only
            // the company name's message leaves out the '.' exclusion.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_COMPANY_NAME, "ECI characters only."));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_STREET_ADDRESS1, "ECI characters only. Also exclude '.'"));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_STREET_ADDRESS2, "ECI characters only. Also exclude '.'"));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_CITY, "ECI characters only. Also exclude '.'"));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_COUNTRY, "ECI characters only. Also exclude '.'"));
            #endregion Expression Match
        }
    }

}
