namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// A rule collection for validating Journal Transactions
    /// </summary>
    public class JournalTransactionRuleCollection : RuleCollection<IJournalTransaction>
    {
        /// <summary>
        /// Rule Property - Balance
        /// </summary>
        private const string PROPERTY_BALANCE = "Balance";

        /// <summary>
        /// Initializes a new instance of the <see cref="JournalTransactionRuleCollection" /> class.
        /// </summary>
        public JournalTransactionRuleCollection()
        {
            // Balance the transaction
            this.Add(
                new BusinessRule(
                    JournalTransactionValidation.ValidateTransactionBalance,
                    Severity.Error,
                    PROPERTY_BALANCE,
                    "Transaction does not balance"));
        }
    }
}
