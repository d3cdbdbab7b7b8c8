/*
 * Declares the validation rules for payment summary company details: the company name, trading
 * name and address. Static fields read each property name from a lambda over
 * IPaymentSummaryCompanyDetails. The constructor binds checks to those names in groups: presence,
 * postcode and state format, maximum lengths, allowed values and character-set rules. Every rule
 * is Fatal and Client.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaymentSummaryCompanyDetailsRuleCollection : RuleCollection<IPaymentSummaryCompanyDetails>
    {
        /// <summary>
        /// Property names come from lambdas, so renaming a property on
        /// IPaymentSummaryCompanyDetails is caught at compile time. The fields are static readonly
        /// and computed once per type.
        /// </summary>
        private static readonly string PROPERTY_COMPANY_NAME = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.CompanyName);
        private static readonly string PROPERTY_TRADING_NAME = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.TradingName);
        private static readonly string PROPERTY_STREET_ADDRESS1 = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.StreetAddress1);
        private static readonly string PROPERTY_STREET_ADDRESS2 = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.StreetAddress2);
        private static readonly string PROPERTY_CITY = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.City);
        private static readonly string PROPERTY_STATE = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.State);
        private static readonly string PROPERTY_POSTCODE = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.Postcode);
        private static readonly string PROPERTY_COUNTRY = ObjectDescriber.GetName<IPaymentSummaryCompanyDetails, string>(b => b.Country);

        public PaymentSummaryCompanyDetailsRuleCollection()
        {
            // Only CompanyName, StreetAddress1 and City have a StringRequired rule; TradingName,
            // StreetAddress2, State, Postcode and Country have none.
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_COMPANY_NAME, "Company Name does not exist.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_STREET_ADDRESS1, "Street Address does not exist.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_CITY, "City does not exist.", RuleType.Client));        
           
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_STATE, "Alpha characters only.", RuleType.Client));

            // Postcode is covered by three rules: this required-length check, a digits pattern,
            // and, further down, the allowable-postcode check from the company-details validation
            // class.
            Add(new BusinessRule(CommonBusinessRules.StringRequiredLength, Severity.Fatal, PROPERTY_POSTCODE, "Postcode should be 4 digits.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_POSTCODE, "Postcode contains only numbers.", RuleType.Client));

            // Each text field gets its own maximum-length rule. Postcode is the only field here
            // without one and has the required-length rule instead.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_COMPANY_NAME, "Company Name too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_TRADING_NAME, "Trading Name too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_STREET_ADDRESS1, "Address Line 1 too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_STREET_ADDRESS2, "Address Line 2 too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_CITY, "City too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_STATE, "State too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_COUNTRY, "Country too long", RuleType.Client));

            // State carries four rules in all: an alpha pattern, a maximum length, upper case, and
            // a check against the allowed states from the company-details validation class.
            Add(new BusinessRule(CommonBusinessRules.UpperCaseRequired, Severity.Fatal, PROPERTY_STATE, "State should be upper case", RuleType.Client));
            Add(new BusinessRule(PaymentSummaryCompanyDetailsValidation.ValidationAllowableState, Severity.Fatal, PROPERTY_STATE, "State is invalid", RuleType.Client));
            Add(new BusinessRule(PaymentSummaryCompanyDetailsValidation.ValidationAllowablePostcode, Severity.Fatal, PROPERTY_POSTCODE, "Postcode cannot be 9999", RuleType.Client));

            // This rule is registered under the Country property name, although its condition, as
            // its message states, depends on the State value, so it is keyed to Country rather
            // than State.
            Add(new BusinessRule(PaymentSummaryCompanyDetailsValidation.ValidationCountryRequired, Severity.Fatal, PROPERTY_COUNTRY, "Country must exist if state is OTH", RuleType.Client));
            // The allowed-value check for Country is registered as a separate rule from the
            // required-if check above it.
            Add(new BusinessRule(PaymentSummaryCompanyDetailsValidation.ValidationAllowableCountry, Severity.Fatal, PROPERTY_COUNTRY, "Country cannot be Australia", RuleType.Client));

            // Name fields get the plain character-set pattern, while the address lines, city and
            // country get a variant whose message also rules out the full stop.
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_COMPANY_NAME, "ECI characters only.", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_TRADING_NAME, "ECI characters only.", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_STREET_ADDRESS1, "ECI characters only. Also exclude '.'", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_STREET_ADDRESS2, "ECI characters only. Also exclude '.'", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_CITY, "ECI characters only. Also exclude '.'", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_COUNTRY, "ECI characters only. Also exclude '.'", RuleType.Client));
        }
    }
}
