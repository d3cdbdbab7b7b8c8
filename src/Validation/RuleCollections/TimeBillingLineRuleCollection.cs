namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Represents a collection of business rules to validate <see cref="T:VALNEVIK.Huxley.API.Entities.Lines.ITimeBillingLine">ITimeBillingLine</see> instances.
    /// </summary>
    public class TimeBillingLineRuleCollection : RuleCollection<ITimeBillingLine>
    {
        #region Fields

        /// <summary>
        /// This must match the ITimeBillingLine property name exactly, because the string is not
        /// checked against the type when it compiles.
        /// </summary>
        private const string PROPERTY_ACTIVITY_ID = "ActivityId";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeBillingLineRuleCollection"/> class.
        /// </summary>
        public TimeBillingLineRuleCollection()
        {
            // ActivityId is the only property checked on a time billing line, so each other field
            // is saved without any rule from this collection.
            this.Add(new BusinessRule(TimeBillingLineValidation.ValidateActivityId, Severity.Error, PROPERTY_ACTIVITY_ID, "TimeBilling line must have a valid ActivityId."));
        }

        #endregion Constructors
    }
}
