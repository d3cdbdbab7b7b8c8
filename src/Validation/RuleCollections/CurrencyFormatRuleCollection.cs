/*
 * Declares the rules that validate a currency format entity (ICurrencyFormat) and holds them in
 * its RuleCollection base. The constructor pairs each check, taken from CommonBusinessRules or
 * CurrencyFormatValidation, with a severity, the name of the property it targets and a user-facing
 * message, then adds it. Property names live in constants so that several rules can share one
 * target. Every rule here is SevereError. The decimal and grouping pair check is the only rule
 * given an explicit RuleType.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CurrencyFormatRuleCollection : RuleCollection<ICurrencyFormat>
    {
        /// <summary>
        /// These are the property names the rules target. Each string has to match a member of
        /// ICurrencyFormat by name, because a rule receives the name and not an accessor, so
        /// renaming that member means changing the string here too.
        /// </summary>
        private const string PROPERTY_CURRENCYCODE = "Code";
        private const string PROPERTY_CURRENCYNAME = "Name";
        private const string PROPERTY_CURRENCYSYMBOL = "CurrencySymbol";
        private const string PROPERTY_DECIMALSYMBOL = "DecimalSymbol";
        private const string PROPERTY_NUMBEROFDIGITSAFTERDECIMAL = "NumberOfDigitsAfterDecimal";
        private const string PROPERTY_DIGITGROUPINGSYMBOL = "DigitGroupingSymbol";
        private const string PROPERTY_NUMBEROFDIGITSINGROUP = "NumberOfDigitsInGroup";

        /// <summary>
        /// BR#: None
        /// Desscription: This validation is done to ensure that the currency format being added has the following properties:
        ///     - All symbols represent valid characters (e.g., the decimal point and the thousands separat i.e., '.' || ','. The
        /// </summary>
        public CurrencyFormatRuleCollection()
        {
            // Name gets four rules: required, no leading spaces, no trailing spaces and a maximum
            // length. No limit is passed to StringMaxLength in this call; the number appears only
            // in the message text.
            Add(new BusinessRule(CommonBusinessRules.StringRequired,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency Name may not be blank."));

            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_CURRENCYNAME, "Currency symbol cannot be longer than 30 characters."));

            // StringRequiredLength also takes no length argument here; the exactly-three
            // requirement is stated only in its message.
            Add(new BusinessRule(CommonBusinessRules.StringRequiredLength,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code must be exactly 3 characters long."));

            // Spaces are checked in three positions by separate rules (within, leading and
            // trailing), so each position can fail on its own.
            Add(new BusinessRule(CommonBusinessRules.StringNoSpacesWithin,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot contain spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoNumericCharacters,
                Severity.SevereError, PROPERTY_CURRENCYCODE, "Currency code cannot have numeric characters."));

            // The currency symbol must be present, has a maximum length stated only in the
            // message, and must have no numeric characters.
            Add(new BusinessRule(CommonBusinessRules.StringRequired,
                Severity.SevereError, PROPERTY_CURRENCYSYMBOL, "Currency symbol may not be blank."));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_CURRENCYSYMBOL, "Currency symbol cannot be longer than 4 characters."));

            Add(new BusinessRule(CommonBusinessRules.StringNoNumericCharacters,
                Severity.SevereError, PROPERTY_CURRENCYSYMBOL, "Currency symbol cannot be numeric."));

            // The grouping symbol uses StringRequired plus StringMaxLength to express a length of
            // at most one. The decimal symbol below uses StringRequiredLength instead.
            Add(new BusinessRule(CommonBusinessRules.StringRequired,
                 Severity.SevereError, PROPERTY_DIGITGROUPINGSYMBOL, "Digit Grouping Symbol cannot may not be blank."));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                Severity.SevereError, PROPERTY_DIGITGROUPINGSYMBOL, "Digit Grouping Symbol cannot be longer than 1 character."));

            Add(new BusinessRule(CommonBusinessRules.StringNoNumericCharacters,
                Severity.SevereError, PROPERTY_DIGITGROUPINGSYMBOL, "Digit Grouping Symbol cannot be numeric."));

            // The same pair check is added here under DigitGroupingSymbol and again under
            // DecimalSymbol, so it is tied to both fields. It is passed RuleType.ForcedValidation,
            // while every other rule in this collection uses the constructor without a rule type.
            Add(new BusinessRule(CurrencyFormatValidation.DecimalAndGroupingSymbolsAreSame,
                Severity.SevereError, PROPERTY_DIGITGROUPINGSYMBOL, "Decimal Symbol and Digit Grouping Symbol cannot be the same", RuleType.ForcedValidation));

            // Going by its message, this single rule covers both a null symbol and any length
            // other than one.
            Add(new BusinessRule(CommonBusinessRules.StringRequiredLength,
                Severity.SevereError, PROPERTY_DECIMALSYMBOL, "Decimal Symbol cannot be null, and must be exactly one character long."));

            // This numeric check matches the one on the grouping symbol, so neither separator can
            // be a digit.
            Add(new BusinessRule(CommonBusinessRules.StringNoNumericCharacters,
                Severity.SevereError, PROPERTY_DECIMALSYMBOL, "Decimal Symbol cannot be numeric."));

            Add(new BusinessRule(CurrencyFormatValidation.DecimalAndGroupingSymbolsAreSame,
                Severity.SevereError, PROPERTY_DECIMALSYMBOL, "Decimal Symbol and Digit Grouping Symbol cannot be the same", RuleType.ForcedValidation));

            // Each integer range is split into a minimum rule and a maximum rule that share one
            // message. Either end of the range therefore reports the same text; going by the
            // messages, 10 digits in a group would be outside the range.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
                Severity.SevereError, PROPERTY_NUMBEROFDIGITSINGROUP, "There must be between 0 and 9 digits in a group"));

            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
                Severity.SevereError, PROPERTY_NUMBEROFDIGITSINGROUP, "There must be between 0 and 9 digits in a group"));

            // The decimal digits use the same min/max pairing. Going by its message, 7 decimal
            // digits would be outside the range and 0 would be inside it.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue,
                Severity.SevereError, PROPERTY_NUMBEROFDIGITSAFTERDECIMAL, "There must be between 0 and 6 decimal digits"));

            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue,
                Severity.SevereError, PROPERTY_NUMBEROFDIGITSAFTERDECIMAL, "There must be between 0 and 6 decimal digits"));
        }
    }
}
