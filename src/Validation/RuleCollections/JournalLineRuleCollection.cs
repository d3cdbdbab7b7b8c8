namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// A rule collection for validating Journal Lines
    /// </summary>
    public class JournalLineRuleCollection : RuleCollection<IJournalLine>
    {

        /// <summary>
        /// Rule Property - Account Id
        /// </summary>
        private const string PROPERTY_ACCOUNT = "AccountId";

        /// <summary>
        /// Rule Property - Currency
        /// </summary>
        private const string PROPERTY_CURRENCY = "Currency";

        /// <summary>
        /// Initializes a new instance of the <see cref="JournalLineRuleCollection" /> class.
        /// </summary>
        public JournalLineRuleCollection()
        {
            #region Account

            // account exists
            this.Add(
                new BusinessRule(
                    JournalLineValidation.ValidationAccountExists,
                    Severity.Error,
                    PROPERTY_ACCOUNT,
                    "Account is invalid"));

            // Account is detail
            this.Add(
                new BusinessRule(
                    JournalLineValidation.ValidationAccountIsPostable,
                    Severity.Error,
                    PROPERTY_ACCOUNT,
                    "Account is invalid"));

            #endregion
        }
    }
}
