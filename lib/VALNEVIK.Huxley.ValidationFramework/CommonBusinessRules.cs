/*
 * Supplies the handler methods that rules point to: each reads the rule's property from the object
 * through Value, turns it into text or a decimal, compares it with a bound, and reports through
 * Check. Bound and Parameter look first at the rule's parameters and then take a number from the
 * rule's message, so a rule can state its limit only in its message. Check is the only place that
 * writes to e.Result, and only on a breach, leaving the Success code set when the args were built.
 * Exists is the only test here that reads stored data.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The tests that rule collections share. Each reads the property the rule names; a bound (length, value,
    /// precision, pattern) comes from the rule's parameters (its own, else those its validation manager gives it from
    /// the rule parameters and the company file's business-rule values, such as a field's length), else from the
    /// number its message states; a test with no bound to apply passes. A breach carries the rule's own code, else the code of the test.
    /// </summary>
    public static class CommonBusinessRules
    {
        // A number in a message stands alone: the digits of a name (Name2, Phone01) are no bound.
        private static readonly Regex Number = new Regex(@"(?<![\w.])-?\d[\d,]*(\.\d+)?", RegexOptions.Compiled);
        /// <summary>
        /// Each word's index is the number it spells, so a word found in a message gives a length
        /// directly; only zero to ten are known.
        /// </summary>
        private static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };

        public static bool StringRequired(object target, BusinessRuleArgs e)
        {
            // Null and empty both fail; a value that is not a string is tested as its invariant
            // text.
            return Check(!string.IsNullOrEmpty(Text(target, e)), e, ValidationCodes.StringRequired);
        }

        public static bool StringRequiredNotWhitespace(object target, BusinessRuleArgs e)
        {
            return Check(!string.IsNullOrWhiteSpace(Text(target, e)), e, ValidationCodes.StringRequired);
        }

        public static bool StringNotNull(object target, BusinessRuleArgs e)
        {
            // Unlike StringRequired, an empty string passes; only a missing value fails.
            return Check(Value(target, e) != null, e, ValidationCodes.StringRequired);
        }

        public static bool StringMaxLength(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            // With no parameter, the first number in the message is the limit, e.g. "no more than
            // 30 characters" gives 30; a null text passes.
            var max = Bound(e, false, "MaxLength", "Max", "Length");
            return Check(text == null || max == null || text.Length <= max.Value, e, ValidationCodes.ValueTooBig);
        }

        /// <summary>
        /// The text is exactly the length the rule gives ("exactly 3 characters", "4 digits").
        /// </summary>
        public static bool StringRequiredLength(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            var length = Bound(e, false, "Length", "RequiredLength");
            // A spelled-out number is looked for only when neither a parameter nor a digit in the
            // message gives a length.
            if (length == null)
            {
                // Words are tried in array order and the first whole word found wins, in any case:
                // "must be three letters" gives index 3.
                var word = Words.FirstOrDefault(w => Regex.IsMatch(e.Rule?.Message ?? "", @"\b" + w + @"\b", RegexOptions.IgnoreCase));
                length = word == null ? (decimal?)null : Array.IndexOf(Words, word);
            }
            // Unlike the other string tests, a null text fails here; when no length is found at
            // all, any non-null text passes.
            return Check(text != null && (length == null || text.Length == length.Value), e, ValidationCodes.ValueOutOfRange);
        }

        public static bool StringNoLeadingSpaces(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            return Check(text == null || !text.StartsWith(" ", StringComparison.Ordinal), e, ValidationCodes.RegularExpressionMatch);
        }

        public static bool StringNoTrailingSpaces(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            return Check(text == null || !text.EndsWith(" ", StringComparison.Ordinal), e, ValidationCodes.RegularExpressionMatch);
        }

        public static bool StringNoSpacesWithin(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            // Trim drops outer whitespace first, so only a space between other characters fails: "
            // ab " passes, "a b" fails.
            return Check(text == null || !text.Trim().Contains(" "), e, ValidationCodes.RegularExpressionMatch);
        }

        public static bool StringNoNumericCharacters(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            // char.IsDigit covers all Unicode decimal digits, not only 0 to 9.
            return Check(text == null || !text.Any(char.IsDigit), e, ValidationCodes.RegularExpressionMatch);
        }

        public static bool UpperCaseRequired(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            // Characters without case, such as digits and punctuation, are unchanged by
            // upper-casing and so pass.
            return Check(text == null || text == text.ToUpperInvariant(), e, ValidationCodes.RegularExpressionMatch);
        }

        /// <summary>
        /// The whole text matches the rule's pattern (its first parameter); an empty text passes.
        /// </summary>
        public static bool RegularExpressionMatch(object target, BusinessRuleArgs e)
        {
            var text = Text(target, e);
            // When no parameter name matches, Parameter takes the first parameter, so a positional
            // pattern is used as well.
            var pattern = Parameter(e, "Pattern", "RegularExpression", "Expression");
            // Regex.IsMatch is not anchored; a whole-text match depends on the pattern's own ^ and
            // $.
            return Check(string.IsNullOrEmpty(text) || pattern == null || Regex.IsMatch(text, pattern), e, ValidationCodes.RegularExpressionMatch);
        }

        /// <summary>
        /// Every typed variant shares one comparison on decimal values, so the declared type of the
        /// property does not change the outcome.
        /// </summary>
        public static bool DecimalMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool DecimalMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool NullableDecimalMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool IntegerMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool IntegerMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool NullableIntegerMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool NullableIntegerMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool LongMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool LongMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool DoubleMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool DoubleMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool NullableDoubleMinValue(object target, BusinessRuleArgs e) { return Min(target, e); }

        public static bool NullableDoubleMaxValue(object target, BusinessRuleArgs e) { return Max(target, e); }

        public static bool DecimalNotZero(object target, BusinessRuleArgs e) { return NotZero(target, e); }

        public static bool DoubleNotZero(object target, BusinessRuleArgs e) { return NotZero(target, e); }

        public static bool NullableDoubleNotZero(object target, BusinessRuleArgs e) { return NotZero(target, e); }

        public static bool DoubleGreaterThanZero(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            // Zero and negatives fail; a null or non-numeric value passes.
            return Check(value == null || value.Value > 0, e, ValidationCodes.ValueTooSmall);
        }

        /// <summary>
        /// The number has no more decimal places than the rule gives ("precision is 5"), and with "(9.3)" no more
        /// than 9 digits before the point and 3 after it.
        /// </summary>
        public static bool DecimalPrecision(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            if (value == null)
            {
                return true;
            }
            // Stays null unless the message carries a "(p.s)" format, in which case the digits
            // before the point are limited too.
            int? integerDigits = null;
            var decimals = Bound(e, false, "Precision", "Scale", "DecimalPlaces");
            var format = Regex.Match(e.Rule?.Message ?? "", @"\((\d+)\.(\d+)\)");
            // The message's format replaces a bound taken from a parameter or from the message's
            // other numbers only when the rule has no parameters; otherwise integer digits are not
            // checked.
            if (format.Success && !e.Rule.Parameters.Any())
            {
                integerDigits = int.Parse(format.Groups[1].Value, CultureInfo.InvariantCulture);
                decimals = int.Parse(format.Groups[2].Value, CultureInfo.InvariantCulture);
            }
            if (decimals == null)
            {
                return true;
            }
            var absolute = Math.Abs(value.Value);
            // Rounding to the allowed places leaves a value unchanged only if it has no more
            // places: 12.5 with 0 places rounds to 12 and fails. TrimStart('0') gives 0.5 no
            // integer digits, while 1234.5 against (3.1) has 4 and fails.
            var ok = decimal.Round(absolute, (int)decimals.Value) == absolute
                && (integerDigits == null || decimal.Truncate(absolute).ToString(CultureInfo.InvariantCulture).TrimStart('0').Length <= integerDigits.Value);
            return Check(ok, e, ValidationCodes.ValueOutOfRange);
        }

        public static bool NullableDecimalPrecision(object target, BusinessRuleArgs e)
        {
            return DecimalPrecision(target, e);
        }

        public static bool DateTimeRequired(object target, BusinessRuleArgs e)
        {
            var value = Value(target, e) as DateTime?;
            // DateTime.MinValue, the default of an unset DateTime, counts as missing; a value that
            // is not a DateTime fails too.
            return Check(value.HasValue && value.Value != DateTime.MinValue, e, ValidationCodes.RequiredField);
        }

        /// <summary>
        /// A date the company file can store: from 1 January 1753 to 31 December 9999.
        /// </summary>
        public static bool DateTimeInvalid(object target, BusinessRuleArgs e)
        {
            var value = Value(target, e) as DateTime?;
            // The upper end needs no check, as a DateTime cannot pass 31 December 9999; a null or
            // non-date value passes.
            return Check(value == null || value.Value >= new DateTime(1753, 1, 1), e, ValidationCodes.ValueOutOfRange);
        }

        /// <summary>
        /// The id the property holds is set (not null, not 0).
        /// </summary>
        public static bool ForeignKeyRequired(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            // Null, 0 and any value that is not a number all fail.
            return Check(value.HasValue && value.Value != 0, e, ValidationCodes.RequiredField);
        }

        public static bool AccountRequired(object target, BusinessRuleArgs e)
        {
            return ForeignKeyRequired(target, e);
        }

        /// <summary>
        /// The property holds an object, or an id that is set.
        /// </summary>
        public static bool ItemRequired(object target, BusinessRuleArgs e)
        {
            var value = Value(target, e);
            // An object of any non-numeric type counts as present; a number, an enum included,
            // must be non-zero.
            var present = value != null && (!IsNumber(value) || Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0);
            return Check(present, e, ValidationCodes.RequiredField);
        }

        public static bool AccountIdExists(object target, BusinessRuleArgs e)
        {
            return Exists(target, e, "Account", ValidationCodes.AccountDoesNotExist);
        }

        public static bool CardIdExists(object target, BusinessRuleArgs e)
        {
            return Exists(target, e, "Card", ValidationCodes.CardDoesNotExist);
        }

        public static bool CategoryIdExists(object target, BusinessRuleArgs e)
        {
            return Exists(target, e, "Category", ValidationCodes.EntityIdDoesNotExist);
        }

        public static bool TaxCodeIdExists(object target, BusinessRuleArgs e)
        {
            return Exists(target, e, "TaxCode", ValidationCodes.TaxCodeDoesNotExist);
        }

        public static bool JobIdExists(object target, BusinessRuleArgs e)
        {
            return Exists(target, e, "Job", ValidationCodes.JobNotFound);
        }

        /// <summary>
        /// An id that is set names a stored record of the entity class; an id not set passes.
        /// </summary>
        private static bool Exists(object target, BusinessRuleArgs e, string entityName, ValidationCodes code)
        {
            var id = Numeric(target, e);
            if (id == null || id.Value == 0)
            {
                return true;
            }
            // The class is found by its simple name among concrete EntityBase subclasses in that
            // class's assembly; the first match wins.
            var entityType = typeof(EntityBase).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == entityName && typeof(EntityBase).IsAssignableFrom(t) && !t.IsAbstract);
            var context = e.DataSession as HuxleyDataContext;
            // When the run's session is not a HuxleyDataContext, or no class was found, a new unit
            // of work from the company file is opened and disposed after the lookup; an unknown
            // class fails the check.
            if (entityType == null || context == null)
            {
                using (var session = (HuxleyDataContext)e.CompanyFile.GetNewUnitOfWork(true))
                {
                    return Check(entityType != null && session.Find(entityType, (int)id.Value) != null, e, code);
                }
            }
            // The decimal id is cast to int for Find's key; Find may answer from entities the
            // session already tracks before querying the store.
            return Check(context.Find(entityType, (int)id.Value) != null, e, code);
        }

        private static bool Min(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            // The lower bound comes from the first number in the message and Max's upper bound
            // from the last: "between 1 and 99" gives 1 and 99.
            var min = Bound(e, false, "Min", "MinValue", "Minimum");
            return Check(value == null || min == null || value.Value >= min.Value, e, ValidationCodes.ValueTooSmall);
        }

        private static bool Max(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            var max = Bound(e, true, "Max", "MaxValue", "Maximum");
            return Check(value == null || max == null || value.Value <= max.Value, e, ValidationCodes.ValueTooBig);
        }

        private static bool NotZero(object target, BusinessRuleArgs e)
        {
            var value = Numeric(target, e);
            return Check(value == null || value.Value != 0, e, ValidationCodes.ValueOutOfRange);
        }

        private static bool Check(bool ok, BusinessRuleArgs e, ValidationCodes code)
        {
            if (!ok)
            {
                // A rule's own non-Success code overrides the test's default, so one test can
                // report different codes for different rules.
                e.Result.Code = e.Rule != null && e.Rule.ValidationCode != ValidationCodes.Success ? e.Rule.ValidationCode : code;
            }
            return ok;
        }

        private static object Value(object target, BusinessRuleArgs e)
        {
            // With no property name, the object under test is itself the value, as when a rule
            // targets a scalar.
            return e.Rule == null || string.IsNullOrEmpty(e.Rule.PropertyName) ? target : Utilities.GetPropertyValue(target, e.Rule.PropertyName);
        }

        private static string Text(object target, BusinessRuleArgs e)
        {
            var value = Value(target, e);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static decimal? Numeric(object target, BusinessRuleArgs e)
        {
            var value = Value(target, e);
            if (value == null)
            {
                return null;
            }
            // NaN and infinities count as no value, so they pass the bound checks instead of
            // reaching Convert.ToDecimal, which cannot represent them.
            if (value is double d && (double.IsNaN(d) || double.IsInfinity(d)))
            {
                return null;
            }
            // Strings and other non-numeric values give null, which most tests here treat as
            // passing.
            return IsNumber(value) ? Convert.ToDecimal(value, CultureInfo.InvariantCulture) : (decimal?)null;
        }

        private static bool IsNumber(object value)
        {
            // Enums count as numbers, so an enum property is compared by its underlying value.
            return value is int || value is long || value is short || value is byte || value is decimal || value is double || value is float || value.GetType().IsEnum;
        }

        private static string Parameter(BusinessRuleArgs e, params string[] names)
        {
            // A rule without parameters, or no rule at all, gives null, so callers fall back to
            // the message.
            var parameters = e.Rule?.Parameters.ToList();
            if (parameters == null || parameters.Count == 0)
            {
                return null;
            }
            var named = parameters.FirstOrDefault(p => names.Any(n => string.Equals(n, p.Name, StringComparison.OrdinalIgnoreCase)));
            // Names match case-insensitively; with no match the first parameter is taken, so the
            // positional names ("0", "1") that RuleParameterCollection gives plain values still
            // work.
            return (named ?? parameters[0]).Value;
        }

        /// <summary>
        /// The bound named by a parameter, else the first (or, for an upper bound, the last) number in the message;
        /// "9x9" in a message is the digit 9 nine times (999,999,999).
        /// </summary>
        private static decimal? Bound(BusinessRuleArgs e, bool last, params string[] names)
        {
            var parameter = Parameter(e, names);
            // A parameter that does not parse as a number is ignored, and the message is used
            // instead.
            if (parameter != null && decimal.TryParse(parameter, NumberStyles.Number, CultureInfo.InvariantCulture, out var bound))
            {
                return bound;
            }
            // The digit is repeated the given number of times: "1x3" becomes "111" before numbers
            // are taken from the message.
            var message = Regex.Replace(e.Rule?.Message ?? "", @"\b(\d)x(\d+)\b", m => new string(m.Groups[1].Value[0], int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)));
            var numbers = Number.Matches(message).Cast<Match>().ToList();
            if (numbers.Count == 0)
            {
                return null;
            }
            // Thousands separators are dropped: "1,000" parses as 1000.
            var text = (last ? numbers[numbers.Count - 1] : numbers[0]).Value.Replace(",", "");
            return decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
