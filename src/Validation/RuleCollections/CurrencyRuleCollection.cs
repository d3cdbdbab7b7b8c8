/*
 * Declares the rules that validate a currency entity (ICurrency) and holds them in its
 * RuleCollection base. The constructor adds each check with SevereError, the name of the target
 * property and a message. Name and Code get string checks like those for a currency format, with
 * uniqueness added for Code. The manual and retrieved exchange rates each get the same two numeric
 * checks.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CurrencyRuleCollection : RuleCollection<ICurrency>
    {
        /// <summary>
        /// Each of these strings must match an ICurrency property by name, because that is how each
        /// rule identifies its target.
        /// </summary>
        private const string PROPERTY_CURRENCYCODE = "Code";
        private const string PROPERTY_CURRENCYNAME = "Name";
        private const string PROPERTY_MANUALEXCHANGERATE = "ManualExchangeRate";
        private const string PROPERTY_RETRIEVEDEXCHANGERATE = "RetrievedExchangeRate";

        public CurrencyRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringRequired,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency Name may not be blank."));

            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency code cannot be longer than 50 characters."));

            // No length is passed to StringRequiredLength; the three-character requirement exists
            // only in the message text.
            Add(new BusinessRule(CommonBusinessRules.StringRequiredLength,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code must be exactly 3 characters long."));

            Add(new BusinessRule(CommonBusinessRules.StringNoSpacesWithin,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoNumericCharacters,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot have numeric characters."));

            // Code gets StringRequired after its length, space and numeric rules.
            // ValidateCodeIsUnique from CurrencyValidation is the only Code rule not drawn from
            // CommonBusinessRules.
            Add(new BusinessRule(CommonBusinessRules.StringRequired,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency Code may not be blank."));

            Add(new BusinessRule(CurrencyValidation.ValidateCodeIsUnique,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency Code must be unique"));

            // Both exchange rate properties get an identical pair of rules, a not-zero check and a
            // range check. Going by the messages, a rate of 0 matches the not-zero message and
            // also falls outside the open range 0 < rate < 1000000.
            Add(new BusinessRule(CommonBusinessRules.DoubleNotZero,
                Severity.SevereError, PROPERTY_MANUALEXCHANGERATE, "Exchange Rate cannot be zero"));

            Add(new BusinessRule(CommonBusinessRules.DoubleNotZero,
                Severity.SevereError, PROPERTY_RETRIEVEDEXCHANGERATE, "Exchange Rate cannot be zero"));

            Add(new BusinessRule(CurrencyValidation.ValidationExchangeRateValid,
                Severity.SevereError, PROPERTY_MANUALEXCHANGERATE, "0 < Exchange Rate < 1000000"));

            Add(new BusinessRule(CurrencyValidation.ValidationExchangeRateValid,
                Severity.SevereError, PROPERTY_RETRIEVEDEXCHANGERATE, "0 < Exchange Rate < 1000000"));
        }
    }
}
