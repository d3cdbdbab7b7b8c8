/*
 * Calls the static handlers of CommonBusinessRules directly, with no service or company file. Run
 * wraps each handler in a BusinessRule built from the property name and message, passes it in a
 * BusinessRuleArgs, and returns the handler's verdict along with the code the handler left on the
 * result. The cases show handlers reading their bound either from the rule's message text (a
 * maximum length, a minimum value, a precision) or from the rule's Value parameter.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    public class CommonBusinessRulesTests
    {
        /// <summary>
        /// A plain domain object with one property for each kind of value the handlers check; each
        /// test names the property to check by its string name.
        /// </summary>
        public class Sample : IDomainObject
        {
            public string Text { get; set; }
            public decimal Amount { get; set; }
            public int? Id { get; set; }
            public DateTime? Date { get; set; }
        }

        /// <summary>
        /// The rule's severity is always Error and its code defaults to Success; a non-null
        /// parameter is added under the name Value. Tuple elements are evaluated left to right, so
        /// args.Result.Code is read after the handler has run and holds the code it set.
        /// </summary>
        private static (bool Ok, ValidationCodes Code) Run(BusinessRuleHandler handler, string property, string message, Sample sample,
            ValidationCodes ruleCode = ValidationCodes.Success, string parameter = null)
        {
            var rule = new BusinessRule(handler, Severity.Error, property, message, RuleType.Default, ruleCode);
            if (parameter != null)
            {
                rule.AddParameter("Value", parameter);
            }
            var args = new BusinessRuleArgs(rule, null, null, null);
            return (handler(sample, args), args.Result.Code);
        }

        [Theory]
        [InlineData("abc", true)]
        [InlineData("abcd", false)]
        [InlineData(null, true)]
        public void StringMaxLength_TakesTheBoundFromTheMessage(string text, bool ok)
        {
            // The bound 3 comes from the message: "abc" passes, "abcd" fails with ValueTooBig, and
            // a null string passes.
            var result = Run(CommonBusinessRules.StringMaxLength, "Text", "Text maximum characters is 3", new Sample { Text = text });
            Assert.Equal(ok, result.Ok);
            Assert.Equal(ok ? ValidationCodes.Success : ValidationCodes.ValueTooBig, result.Code);
        }

        [Fact]
        public void StringRules_RequiredSpacesAndCase()
        {
            Assert.False(Run(CommonBusinessRules.StringRequired, "Text", "Required", new Sample { Text = "" }).Ok);
            Assert.False(Run(CommonBusinessRules.StringRequiredNotWhitespace, "Text", "Required", new Sample { Text = "  " }).Ok);
            Assert.False(Run(CommonBusinessRules.StringNoLeadingSpaces, "Text", "No leading", new Sample { Text = " a" }).Ok);
            Assert.False(Run(CommonBusinessRules.StringNoTrailingSpaces, "Text", "No trailing", new Sample { Text = "a " }).Ok);
            // A leading space alone does not break the no-trailing-spaces rule.
            Assert.True(Run(CommonBusinessRules.StringNoTrailingSpaces, "Text", "No trailing", new Sample { Text = " a" }).Ok);
            Assert.False(Run(CommonBusinessRules.StringNoSpacesWithin, "Text", "No spaces", new Sample { Text = "a b" }).Ok);
            Assert.False(Run(CommonBusinessRules.UpperCaseRequired, "Text", "Upper case", new Sample { Text = "Nsw" }).Ok);
            Assert.False(Run(CommonBusinessRules.StringNoNumericCharacters, "Text", "No digits", new Sample { Text = "a1" }).Ok);
            // The required length is read from the message, whether written as a digit or a word:
            // "AUD" meets "exactly 3", while ".." fails "exactly one".
            Assert.True(Run(CommonBusinessRules.StringRequiredLength, "Text", "Currency code must be exactly 3 characters long.", new Sample { Text = "AUD" }).Ok);
            Assert.False(Run(CommonBusinessRules.StringRequiredLength, "Text", "Decimal Symbol must be exactly one character long.", new Sample { Text = ".." }).Ok);
        }

        [Fact]
        public void RegularExpressionMatch_UsesTheRuleParameter_AndTheRuleCodeWins()
        {
            // The pattern comes from the Value parameter. "12a" fails it, and the code reported is
            // the rule's own ABNNotValid rather than a generic one.
            var result = Run(CommonBusinessRules.RegularExpressionMatch, "Text", "Only numbers", new Sample { Text = "12a" },
                ValidationCodes.ABNNotValid, "^[0-9]*$");
            Assert.Equal((false, ValidationCodes.ABNNotValid), result);
            Assert.True(Run(CommonBusinessRules.RegularExpressionMatch, "Text", "Only numbers", new Sample { Text = "123" }, parameter: "^[0-9]*$").Ok);
        }

        /// <summary>
        /// InlineData takes doubles because decimal cannot be an attribute argument; both values
        /// keep their digits when cast to decimal.
        /// </summary>
        [Theory]
        [InlineData(-10000000000, false)]
        [InlineData(-9999999999.999, true)]
        public void DecimalMinValue_TakesTheFirstNumberOfTheMessage(double amount, bool ok)
        {
            // The minimum is the number in the message, thousands separators included.
            // -10,000,000,000 is below it and fails; -9,999,999,999.999 equals it and passes, so
            // the bound is inclusive.
            var result = Run(CommonBusinessRules.DecimalMinValue, "Amount", "Hours should be greater than -9,999,999,999.999", new Sample { Amount = (decimal)amount });
            Assert.Equal(ok, result.Ok);
        }

        [Fact]
        public void Ranges_Precision_Keys_AndDates()
        {
            Assert.False(Run(CommonBusinessRules.DecimalMaxValue, "Amount", "Between 0 and 100", new Sample { Amount = 101 }).Ok);
            // 100 is accepted, so the upper bound read from the message is inclusive.
            Assert.True(Run(CommonBusinessRules.DecimalMaxValue, "Amount", "Between 0 and 100", new Sample { Amount = 100 }).Ok);
            // Here the minimum comes from the Value parameter, 1900, so an Id of 1 fails.
            Assert.False(Run(CommonBusinessRules.IntegerMinValue, "Id", "Year is out of range.", new Sample { Id = 1 }, parameter: "1900").Ok);
            // "(3.3)" allows up to three digits on each side of the point: 1.2345 has four
            // decimals and 1234.5 has four whole digits, while 123.456 fits.
            Assert.False(Run(CommonBusinessRules.DecimalPrecision, "Amount", "Only three decimal places. (3.3)", new Sample { Amount = 1.2345m }).Ok);
            Assert.False(Run(CommonBusinessRules.DecimalPrecision, "Amount", "Only three decimal places. (3.3)", new Sample { Amount = 1234.5m }).Ok);
            Assert.True(Run(CommonBusinessRules.DecimalPrecision, "Amount", "Only three decimal places. (3.3)", new Sample { Amount = 123.456m }).Ok);
            // A new Sample has Amount 0, which the not-zero rule refuses.
            Assert.False(Run(CommonBusinessRules.DecimalNotZero, "Amount", "Not zero", new Sample()).Ok);
            Assert.False(Run(CommonBusinessRules.ForeignKeyRequired, "Id", "Card is required.", new Sample { Id = 0 }).Ok);
            // An Id of 0 fails, a null Id fails with RequiredField, and an Id of 4 passes.
            Assert.Equal(ValidationCodes.RequiredField, Run(CommonBusinessRules.ForeignKeyRequired, "Id", "Card is required.", new Sample()).Code);
            Assert.True(Run(CommonBusinessRules.ForeignKeyRequired, "Id", "Card is required.", new Sample { Id = 4 }).Ok);
            Assert.False(Run(CommonBusinessRules.DateTimeRequired, "Date", "Date required", new Sample()).Ok);
            // A date in 1700 is refused as invalid, while one in 2020 passes.
            Assert.False(Run(CommonBusinessRules.DateTimeInvalid, "Date", "Invalid Transaction Date", new Sample { Date = new DateTime(1700, 1, 1) }).Ok);
            Assert.True(Run(CommonBusinessRules.DateTimeInvalid, "Date", "Invalid Transaction Date", new Sample { Date = new DateTime(2020, 7, 1) }).Ok);
        }
    }
}
