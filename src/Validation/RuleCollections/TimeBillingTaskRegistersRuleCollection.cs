namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.TimeBilling;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Represents a collection of business rules to be applied to an instance of <see cref="T:VALNEVIK.Huxley.API.Entities.TimeBilling.ITimeBillingTaskRegisters">ITimeBillingTaskRegisters</see>.
    /// </summary>
    public class TimeBillingTaskRegistersRuleCollection : RuleCollection<ITimeBillingTaskRegisters>
    {
        #region Fields

        /// <summary>
        /// The name comes from a lambda, so renaming TimeBillingTaskId on the interface changes
        /// this string too, or the build fails.
        /// </summary>
        private static readonly string PROPERTY_TIMEBILLINGTASKID = ObjectDescriber.GetName<ITimeBillingTaskRegisters, int>(r => r.TimeBillingTaskId);
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeBillingTaskRegistersRuleCollection"/> class.
        /// </summary>
        public TimeBillingTaskRegistersRuleCollection()
        {
            // The message says blank, but the rule checks that the task id exists, so an id that
            // is set but refers to no task also fails.
            Add(new BusinessRule(TimeBillingTaskRegistersValidation.TimeBillingTaskIdExists, Severity.Error, PROPERTY_TIMEBILLINGTASKID,
                "TimeBillingTask ID may not be blank."));
        }

        #endregion Constructors
    }
}
