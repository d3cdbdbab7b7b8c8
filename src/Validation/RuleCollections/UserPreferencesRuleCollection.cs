/*
 * Checks IUserPreferences. UserRecordId must be present and refer to an existing user, and
 * RoundTimerCalculatedTimeIncrements is bounded by nullable integer maximum and minimum rules.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Rule definitions for <see cref="IUserPreferences"/>
    /// </summary>
    public class UserPreferencesRuleCollection : RuleCollection<IUserPreferences>
    {
        private const string PROPERTY_USERID = "UserRecordId";
        private const string PROPERTY_TIME_INCREMENTS = "RoundTimerCalculatedTimeIncrements";

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesRuleCollection"/> class.
        /// </summary>
        public UserPreferencesRuleCollection()
        {
            // Two rules sit on UserRecordId. ForeignKeyRequired covers the value being present,
            // and ValidateUserExists covers whether it points to a real user, each with its own
            // message.
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_USERID, "User Id required", RuleType.Validation));
            this.Add(new BusinessRule(UserPreferencesValidation.ValidateUserExists, Severity.Error, PROPERTY_USERID, "User Id does not exist.", RuleType.Validation));
            // The messages give no numbers, so a user sees only that a maximum or minimum applies,
            // not what the limit is.
            this.Add(new BusinessRule(CommonBusinessRules.NullableIntegerMaxValue, Severity.Error, PROPERTY_TIME_INCREMENTS, "Maximum value for time increments", RuleType.Validation));
            this.Add(new BusinessRule(CommonBusinessRules.NullableIntegerMinValue, Severity.Error, PROPERTY_TIME_INCREMENTS, "Minimum value for time increments", RuleType.Validation));
        }
    }
}
