/*
 * Collects the syntax rules for a pay liability event. There are four rules on the Text01
 * statement text, one requiring lines, one duplicate event number check and two on the card id.
 * Every rule is Error severity except the duplicate check, which is a Warning. All property names
 * come from lambdas over IPayLiabilityEvent, evaluated once per type.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using System.Collections.Generic;

    /// <summary>
    /// The PayLiabilityEvent RuleCollection
    /// </summary>
    public class PayLiabilityEventRuleCollection : RuleCollection<IPayLiabilityEvent>
    {
        /// <summary>
        /// The text01 property
        /// </summary>
        private static readonly string PROPERTY_TEXT01 = ObjectDescriber.GetName<IPayLiabilityEvent, string>(e => e.Text01);

        /// <summary>
        /// The type argument matches the IList&lt;IPayLiabilityEventLineBase&gt; type of Lines. The
        /// HasLines rule reports under this name.
        /// </summary>
        private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IPayLiabilityEvent, IList<IPayLiabilityEventLineBase>>(e => e.Lines);

        /// <summary>
        /// EventId is a string that carries the duplicate-number warning below. CardId is a
        /// nullable int, so an event can hold no card, which is the case the card rules speak to.
        /// </summary>
        private static readonly string PROPERTY_EVENTID = ObjectDescriber.GetName<IPayLiabilityEvent, string>(e => e.EventId);
        private static readonly string PROPERTY_CARDID = ObjectDescriber.GetName<IPayLiabilityEvent, int?>(e => e.CardId);

        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventRuleCollection()
        {
            // All four Text01 rules report against one property. The length limit of 18 appears
            // only in the message; no limit is passed to StringMaxLength in this call.
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_TEXT01, "Text01 maximum length is 18", RuleType.Syntax));
            this.Add(new BusinessRule(PayLiabilityEventValidation.ValidationStatementProvided, Severity.Error, PROPERTY_TEXT01, "All electronic payments must contain Statement Text", RuleType.Syntax));
            this.Add(new BusinessRule(PayLiabilityEventValidation.ValidationAtoEFTCode, Severity.Error, PROPERTY_TEXT01, "Text01 contains invlalid EFT Code for ATO", RuleType.Syntax));
            // RegularExpressionMatch receives no pattern here, so the set of allowed characters is
            // not defined by this collection.
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_TEXT01, "Text01 contains invalid characters", RuleType.Syntax));
            this.Add(new BusinessRule(PayLiabilityEventValidation.HasLines, Severity.Error, PROPERTY_LINES, "Pay Liability Event must have lines.", RuleType.Syntax));

            // This is the only Warning in the collection, so a duplicate number is reported but
            // not raised as an error. The check comes from BaseTransferEventValidation rather than
            // PayLiabilityEventValidation.
            this.Add(new BusinessRule(BaseTransferEventValidation.ValidationDuplicateChequeNumber, Severity.Warning, PROPERTY_EVENTID, "Duplicate journal number warning", RuleType.Syntax));
            // Two rules share CardId. According to their messages, the first requires a card when
            // the account is electronic, and the second requires the card to be a supplier card. A
            // customer card on an electronic account would therefore pass the first rule and fail
            // the second.
            this.Add(new BusinessRule(PayLiabilityEventValidation.AccountRequiresCard, Severity.Error, PROPERTY_CARDID, "Electronic accounts require a supplier card", RuleType.Syntax));
            this.Add(new BusinessRule(PayLiabilityEventValidation.CardTypeIsSupplier, Severity.Error, PROPERTY_CARDID, "The card must be a supplier card", RuleType.Syntax));
        }

    }
}
