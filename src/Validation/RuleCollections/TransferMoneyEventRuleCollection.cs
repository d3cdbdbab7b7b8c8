/*
 * Registers the field rules for moving money between two accounts: Amount must be non-zero and
 * have correct decimal precision, ToAccountId and FromAccountId each get four account checks, and
 * the two ids must differ. Property names are resolved once per type from lambdas through
 * ObjectDescriber. Every rule uses denied severity and RuleType.Field.
 */
using System;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;

using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the TransferMoneyEvent entity.
    /// </summary>
    public class TransferMoneyEventRuleCollection : RuleCollection<ITransferMoneyEvent>
    {
        #region Field Constants

        //Field constants
        private static readonly string PROPERTY_TRANSFER_MONEY_EVENT_AMOUNT = ObjectDescriber.GetName<ITransferMoneyEvent, decimal>(e => e.Amount);
        /// <summary>
        /// Both account ids are int?, so either may be null when the account rules run.
        /// </summary>
        private static readonly string PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID = ObjectDescriber.GetName<ITransferMoneyEvent, int?>(e => e.ToAccountId);
        private static readonly string PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID = ObjectDescriber.GetName<ITransferMoneyEvent, int?>(e => e.FromAccountId);

        #endregion

        /// <summary>
        /// Adds business rules for the TransferMoneyEvent entity.
        /// </summary>
        public TransferMoneyEventRuleCollection()
        {
            // Amount should not be zero
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationAmountNotZero, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_AMOUNT, "Amount may not be zero", RuleType.Field));

            // DecimalPrecision is given no precision value here, so the allowed number of decimal
            // places is not stated in this file.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_AMOUNT, "Decimal precision is incorrect", RuleType.Field));
            // The To account checks are added in the order exists, not header, postable, bank or
            // credit card, each with its own message, so the failure text names which condition
            // the account did not meet.
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationToAccountIdExists, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID, "To Account does not exist", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationToAccountNotHeader, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID, "To account may not be a header account", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationToAccountPostable, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID, "To account must be postable", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationToAccountBankOrCreditCard, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID, "To account must be bank or credit card", RuleType.Field));

            // The From account gets the same four checks, in the same order, through separate From
            // delegates.
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationFromAccountIdExists, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID, "From account does not exist", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationFromAccountNotHeader, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID, "From Account cannot be header rule", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationFromAccountPostable, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID, "From Account must be postable rule", RuleType.Field));
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationFromAccountBankOrCreditCard, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID, "From Account must be bank or credit card", RuleType.Field));

            // From account is different to To Account
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationAccountsNotSame, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_FROMACCOUNTID, "From Account and To Account cannot be the same", RuleType.Field));
            // ValidationAccountsNotSame is registered once per account property with the wording
            // reversed, so the rule appears under both FromAccountId and ToAccountId.
            Add(new BusinessRule(TransferMoneyEventValidation.ValidationAccountsNotSame, Severity.Denied, PROPERTY_TRANSFER_MONEY_EVENT_TOACCOUNTID, "To Account and From Account cannot be the same", RuleType.Field));
        }
    }
}
