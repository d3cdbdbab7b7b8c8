/*
 * Declares the validation rules for a payment summary provider's contact details. It is a rule
 * collection for IPaymentSummaryProviderContactDetails, and its constructor adds BusinessRule
 * entries that each tie one check to a property name, an Error severity and a message. Property
 * names are resolved once into static fields from lambda selectors, and every instance shares
 * them. Generic checks come from CommonBusinessRules, such as required, maximum length, regex and
 * upper case. Domain checks come from PaymentSummaryProviderContactDetailsValidation, such as ABN
 * or WPN, state, postcode, country and STD code. The rules are grouped by kind, so one property's
 * rules are spread across several groups.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
// ReSharper disable once RedundantUsingDirective
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// The attribute names the interface this collection validates, which is the same type given as
    /// the RuleCollection type argument, so keep the two in step if either changes.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummaryProviderContactDetails))]
    public class PaymentSummaryProviderContactDetailsRuleCollection : RuleCollection<IPaymentSummaryProviderContactDetails>
    {
        /// <summary>
        /// Each name is taken from a lambda over the interface rather than written as a literal, so
        /// a renamed property either follows here or breaks the build. Because the fields are
        /// static readonly, each lookup runs once per type, before any constructor uses it.
        /// </summary>
        private static readonly string PROPERTY_NAME = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Name);
        private static readonly string PROPERTY_PHONE = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Phone);
        private static readonly string PROPERTY_FAX = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Fax);
        private static readonly string PROPERTY_EMAIL = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Email);
        /// <summary>
        /// AbnOrWpn gets three rules below: required, maximum length and the domain ABN or WPN
        /// check.
        /// </summary>
        private static readonly string PROPERTY_ABN_WPN = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.AbnOrWpn);
        private static readonly string PROPERTY_FILE_REFERENCE = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.FileReference);
        private static readonly string PROPERTY_ADDRESS1 = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Address1);
        private static readonly string PROPERTY_ADDRESS2 = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Address2);
        private static readonly string PROPERTY_CITY = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.City);
        private static readonly string PROPERTY_STATE = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.State);
        private static readonly string PROPERTY_POSTCODE = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.PostCode);
        private static readonly string PROPERTY_COUNTRY = ObjectDescriber.GetName<IPaymentSummaryProviderContactDetails, string>(b => b.Country);

        /// <summary>
        /// Every rule added here has Error severity. Fax, Email, FileReference, Address2 and
        /// Country get no StringRequired rule. Postcode has none either and gets
        /// StringRequiredLength instead. None of these calls passes a pattern or a length limit.
        /// </summary>
        public PaymentSummaryProviderContactDetailsRuleCollection()
        {
            // required field checks
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_NAME, "Provider Name does not exist."));
            // Phone collects four rules across the groups: required, numbers-only regex, maximum
            // length and the STD check.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_PHONE, "Phone number does not exist."));
            // Only this rule and the Fax regex below pass ruleType, validationCode and exitOnFail:
            // false explicitly. Every other rule relies on the BusinessRule constructor's defaults
            // for these, so copying one of these two lines elsewhere changes more than the
            // message.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_PHONE, "Only numbers can be entered",
                ruleType: RuleType.Default, validationCode: ValidationCodes.RegularExpressionMatch, exitOnFail: false));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_FAX, "Only numbers can be entered",
                ruleType: RuleType.Default, validationCode: ValidationCodes.RegularExpressionMatch, exitOnFail: false));
            // Email has this regex and a maximum length rule but no required rule.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_EMAIL, "Email contains invalid characters."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_ABN_WPN, "ABNOrWpn does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_ADDRESS1, "Postal Address does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_CITY, "City does not exist."));
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_STATE, "State does not exist."));
            // State collects five rules: required, alpha-only regex, maximum length, upper case
            // and the allowable-state check. The message of a Country rule further down ties
            // Country to a State of OTH.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_STATE, "Alpha characters only."));
            // Postcode gets no maximum length rule in the group below, so this required-length
            // rule, whose message expects 4 digits, is its only length check.
            this.Add(new BusinessRule(CommonBusinessRules.StringRequiredLength, Severity.Error, PROPERTY_POSTCODE, "Postcode should be 4 digits."));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_POSTCODE, "Postcode contains only numbers."));

            //max length checks
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NAME, "Company Name too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_PHONE, "Phone too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_FAX, "Fax too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_EMAIL, "Email too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ABN_WPN, "ABN or WPN too long."));
            // FileReference is checked only for length here and for ECI characters further down.
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_FILE_REFERENCE, "File Reference too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ADDRESS1, "Address 1 too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ADDRESS2, "Address 2 too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CITY, "City too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_STATE, "State too long."));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_COUNTRY, "Country too long."));

            //format checks
            this.Add(new BusinessRule(CommonBusinessRules.UpperCaseRequired, Severity.Error, PROPERTY_STATE, "State should be upper case"));

            // general checking stuff
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationAbn,Severity.Error, PROPERTY_ABN_WPN, "ABN or WPN is invalid"));
            // These domain checks are static members of
            // PaymentSummaryProviderContactDetailsValidation, passed in the same argument slot
            // that the CommonBusinessRules members use.
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationAllowableState, Severity.Error, PROPERTY_STATE, "State is invalid"));
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationAllowablePostcode, Severity.Error, PROPERTY_POSTCODE, "Postcode cannot be 9999"));
            // Both Country domain rules are registered under Country even though this message
            // depends on State, so the error is reported against the Country property name.
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationCountryRequired, Severity.Error, PROPERTY_COUNTRY, "Country must exist if state is OTH"));
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationAllowableCountry, Severity.Error, PROPERTY_COUNTRY, "Country cannot be Australia"));
            // Phone and Fax each get their own STD check with the same message, so only the
            // property name tells the two errors apart.
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationPhoneStd, Severity.Error, PROPERTY_PHONE, "Std is invalid."));
            this.Add(new BusinessRule(PaymentSummaryProviderContactDetailsValidation.ValidationFaxStd, Severity.Error, PROPERTY_FAX, "Std is invalid."));

            //Compatibility checks
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_NAME, "ECI characters only."));
            // Name and FileReference share one message. The address lines, City and Country use a
            // second message that also excludes '.', so keep each property paired with the right
            // message when adding fields.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_FILE_REFERENCE, "ECI characters only."));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_ADDRESS1, "ECI characters only. Also exclude '.'"));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_ADDRESS2, "ECI characters only. Also exclude '.'"));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_CITY, "ECI characters only. Also exclude '.'"));
            // Country has no required rule. Its only rules are this regex, the maximum length rule
            // and the two domain checks above.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_COUNTRY, "ECI characters only. Also exclude '.'"));
        }
    }
}
