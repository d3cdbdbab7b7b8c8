/*
 * Registers the four checks run against a general accounting event. Every one reports against the
 * Lines property, so each message describes the set of lines as a whole rather than one field. All
 * the handlers come from GeneralAccountingEventValidation, and all four rules use Envelope
 * severity with RuleType.Rule.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class GeneralAccountingEventRuleCollection : RuleCollection<IGeneralAccountingEvent>
    {
        /// <summary>
        /// This single property key is shared by all four rules, and it must match the
        /// IGeneralAccountingEvent member name as a string.
        /// </summary>
        private const string PROPERTY_LINES = "Lines";

        public GeneralAccountingEventRuleCollection()
            : base()
        {
            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(GeneralAccountingEventValidation.ValidationEventHasOneLuxuryCarTax),
                    Severity.Envelope,
                    PROPERTY_LINES,
                    "Only one luxury car tax allowed",
                    RuleType.Rule
                    ));
            // The balance check and the credit/debit presence check are registered as separate
            // rules, so each keeps its own message even though both report against Lines.
            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(GeneralAccountingEventValidation.ValidationBalanceTransacton),
                    Severity.Envelope,
                    PROPERTY_LINES,
                    "Unbalance transaction.",
                    RuleType.Rule
                    ));
            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(GeneralAccountingEventValidation.ValidationCreditDebitLines),
                    Severity.Envelope,
                    PROPERTY_LINES,
                    "At least 1 credit line and 1 debit line are required.",
                    RuleType.Rule
                    ));

            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(GeneralAccountingEventValidation.ValidationOnlyGoodServicesTaxAllowed),
                    Severity.Envelope,
                    PROPERTY_LINES,
                    "Only Good & Services tax allowed.",
                    RuleType.Rule
                    ));
        }
    }
}
