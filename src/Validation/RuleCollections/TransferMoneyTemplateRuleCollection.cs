/*
 * Holds the rules for ITransferMoneyEventTemplate: both accounts must exist, a zero amount gives a
 * warning, and using the same account for both sides is an error. The account check reuses the
 * cash payment template handler, and the zero check reuses the base transfer handler.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Rule definitions for <see cref="ITransferMoneyEventTemplate"/>
    /// </summary>
    public class TransferMoneyTemplateRuleCollection : RuleCollection<ITransferMoneyEventTemplate>
    {
        private const string PROPERTY_ACCOUNT_FROM_ID = "AccountFromId";
        private const string PROPERTY_ACCOUNT_TO_ID = "AccountToId";
        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_CATEGORYID = "CategoryId";

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferMoneyTemplateRuleCollection"/> class.
        /// </summary>
        public TransferMoneyTemplateRuleCollection()
        {
            this.Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationAccountExists, Severity.Error, PROPERTY_ACCOUNT_FROM_ID, "Account from does not exist", RuleType.Validation));
            // The same handler is registered again under AccountToId, and only the property name
            // and message tell the two rules apart.
            this.Add(new BusinessRule(CashPaymentEventTemplateValidation.ValidationAccountExists, Severity.Error, PROPERTY_ACCOUNT_TO_ID, "Account to does not exist", RuleType.Validation));
            this.Add(new BusinessRule(BaseTransferEventValidation.VoidTransactionWarning, Severity.Warning, PROPERTY_AMOUNT, "Transaction amounts to Zero.", RuleType.Validation));
            // The same-account error is attached to AccountFromId only.
            this.Add(new BusinessRule(TransferMoneyTemplateValidation.ValidateTransferToSameAccount, Severity.Error, PROPERTY_ACCOUNT_FROM_ID, "You cannot transfer between the same accounts", RuleType.Validation));
        }
    }
}
