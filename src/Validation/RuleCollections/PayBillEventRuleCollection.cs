/*
 * Builds the rule set for IPayBillEvent. Nine property names are taken from lambdas once per type,
 * and the constructor adds seventeen rules keyed to them. The rules cover a required check, a
 * supplier check and a purchases check on the account and card, and currency agreement for foreign
 * bank accounts. They also set length and character checks on Address and the three text fields, a
 * duplicate-cheque warning on EventId, update guards on Lines and CardId, Amount precision, and
 * ValidationAtoEFTCode on Text01.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayBillEventRuleCollection : RuleCollection<IPayBillEvent>
    {
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IPayBillEvent, int?>(b => b.AccountId);
        private static readonly string PROPERTY_CARDID = ObjectDescriber.GetName<IPayBillEvent, int?>(b => b.CardId);
        private static readonly string PROPERTY_ADDRESS = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.Address);
        private static readonly string PROPERTY_TEXT01 = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.Text01);
        private static readonly string PROPERTY_TEXT02 = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.Text02);
        private static readonly string PROPERTY_TEXT03 = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.Text03);
        private static readonly string PROPERTY_EVENTID = ObjectDescriber.GetName<IPayBillEvent, string>(b => b.EventId);
        /// <summary>
        /// Lines is named through IList&lt;IPayBillEventLineBase&gt;, the interface whose own rules
        /// live in PayBillEventLineBaseRuleCollection; the only rule here on the list as a whole is
        /// the update guard.
        /// </summary>
        private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IPayBillEvent, IList<IPayBillEventLineBase>>(b => b.Lines);
        /// <summary>
        /// Typed as IAmount here, whereas the line rules name their Amount through IMutableAmount.
        /// </summary>
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IPayBillEvent, IAmount>(b => b.Amount);

        public PayBillEventRuleCollection()
        {
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account id required",
                    RuleType.Default
                ));

            // CardId gets rules at two severities: a card that fails CardIsSupplier is an error,
            // while CardHasPurchases failing is only a warning.
            Add(new BusinessRule(
                    new BusinessRuleHandler(PayBillEventValidation.CardIsSupplier),
                    Severity.Error,
                    PROPERTY_CARDID,
                    "CardId must be a supplier",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(PayBillEventValidation.CardHasPurchases),
                    Severity.Warning,
                    PROPERTY_CARDID,
                    "CardId has no purchases to apply",
                    RuleType.Default
                ));

            // Second rule on AccountId after the required check; per its message it compares the
            // bank account's currency with that of the bills being paid.
            Add(new BusinessRule(
                    new BusinessRuleHandler(PayBillEventValidation.ForeignBankAccountIsInvalid),
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Foreign bank account should have the same currency with the bills",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPERTY_ADDRESS,
                    "Maximum number of Address.",
                    RuleType.Default
                ));

            // Text01 carries four rules in this constructor: this statement-text check, a maximum
            // length, a character check, and the ValidationAtoEFTCode check at the end.
            Add(new BusinessRule(
                    new BusinessRuleHandler(PayBillEventValidation.ValidationStatementProvided),
                    Severity.Error,
                    PROPERTY_TEXT01,
                    "All electronic payments must contain Statement Text",
                    RuleType.Default
                ));

            // The same BaseTransferEventValidation handler is used by PayRefundEventRuleCollection
            // with a different message; here a duplicate cheque number is a warning against
            // EventId.
            Add(new BusinessRule(
                    new BusinessRuleHandler(BaseTransferEventValidation.ValidationDuplicateChequeNumber),
                    Severity.Warning,
                    PROPERTY_EVENTID,
                    "Duplicate cheque number warning",
                    RuleType.Default
            ));

            // The limits of 18 and 12 appear only in these messages; nothing here passes a length
            // to StringMaxLength, so the messages must be kept in step with whatever limit that
            // handler applies.
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPERTY_TEXT01,
                    "Text01 maximum length is 18",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPERTY_TEXT02,
                    "Text02 maximum length is 12",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPERTY_TEXT03,
                    "Text03 maximum length is 12",
                    RuleType.Default
                ));

            // One RegularExpressionMatch handler serves all three text fields and no pattern is
            // passed here; the three rules differ only in property name and message.
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                    Severity.Error,
                    PROPERTY_TEXT01,
                    "Text01 contains invalid characters",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                    Severity.Error,
                    PROPERTY_TEXT02,
                    "Text02 contains invalid characters",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                    Severity.Error,
                    PROPERTY_TEXT03,
                    "Text03 contains invalid characters",
                    RuleType.Default
                ));

            // Lines and CardId are guarded by NotUpdatable handlers, in the same way the line
            // rules guard AccountId and Amount.
            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillEventValidation.LinesNotUpdatable),
                   Severity.Error,
                   PROPERTY_LINES,
                   "Lines are not updatable.",
                   RuleType.Default
                 ));

            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillEventValidation.CardIdNotUpdatable),
                   Severity.Error,
                   PROPERTY_CARDID,
                   "CardId is not updatable.",
                   RuleType.Default
                ));

            // Precision is checked on the event's own Amount as well as on each line's Amount in
            // the line rules.
            Add(new BusinessRule(
                   new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision),
                   Severity.Error,
                   PROPERTY_AMOUNT,
                   "Amount decimal precision is incorrect.",
                   RuleType.Default
                ));

            // Last rule on Text01, added after its presence, length and character rules.
            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillEventValidation.ValidationAtoEFTCode),
                   Severity.Error,
                   PROPERTY_TEXT01,
                   "Text01 contains invlalid EFT Code for ATO",
                   RuleType.Default
                ));

        }
    }
}
