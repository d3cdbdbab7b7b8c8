/*
 * Checks two save-time rules through the company file's services. A second calendar event in a
 * month that already has one is refused. The amount-range text of a bank feed rule condition is
 * validated without saving anything. The class fixture is shared, so the calendar event saved in
 * the first test stays in the file for the rest of the class.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    public class CalendarAndBankFeedRuleValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CalendarAndBankFeedRuleValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void CalendarEvent_ASecondEventInTheSameMonthIsRefused_TheFirstIsSaved()
        {
            var service = _file.Application.CreateService<ICalendarEventService>(_file.CompanyFile);
            var first = service.InsertItem(new CalendarEvent { CalendarDate = new DateTime(2031, 3, 1), Description = "Labour Day" });
            Assert.True(first.Id > 0);

            // The 17th is in the same month as the 1st, so this insert throws instead of saving,
            // and it reports exactly one result.
            var refused = Assert.Throws<HuxleyValidationException>(() =>
                service.InsertItem(new CalendarEvent { CalendarDate = new DateTime(2031, 3, 17), Description = "Another" }));
            var result = refused.Results.Single();
            Assert.Equal(ValidationCodes.Error_6031_CalendarMonthAlreadyExists, result.Code);
            Assert.Equal(Severity.Error, result.Severity);
        }

        [Theory]
        [InlineData(">=10,<50.25", null)]
        [InlineData(">100", null)]
        [InlineData("10,<50", ValidationCodes.BankRuleConditionCriteriaValueAmountWrongSigns)]
        [InlineData(">10,>=50", ValidationCodes.BankRuleConditionCriteriaValueAmountAllSameSigns)]
        [InlineData(">10.005", ValidationCodes.BankRuleConditionCriteriaValueAmountNotValid)]
        public void BankFeedRuleCondition_AnAmountRangeNeedsOppositeSignsAndTwoDecimals(string value, ValidationCodes? expected)
        {
            var service = _file.Application.CreateService<IValidationService>(_file.CompanyFile);
            // Only the criteria value changes between rows. The field is fixed to Amount and the
            // match to RangeOf, so every row goes through the amount range checks.
            var condition = new Condition { CriteriaField = (int)BankFeedRuleCriteriaField.Amount, CriteriaMatch = (int)BankFeedRuleCriteriaMatch.RangeOf, CriteriaValue = value };

            // Casting each code to a nullable makes SingleOrDefault return null when nothing is
            // reported, which matches the null rows. More than one result would make
            // SingleOrDefault throw.
            Assert.Equal(expected, service.Validate(condition).Select(r => (ValidationCodes?)r.Code).SingleOrDefault());
        }

        /// <summary>
        /// A bare implementation of the condition interface, so the validation service can be given
        /// a condition with no stored rule behind it.
        /// </summary>
        private class Condition : IBankFeedRuleCondition
        {
            public int CriteriaField { get; set; }

            public int CriteriaMatch { get; set; }

            public string CriteriaValue { get; set; }
        }
    }
}
