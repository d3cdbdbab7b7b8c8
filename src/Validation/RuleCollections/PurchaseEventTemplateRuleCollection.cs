/*
 * Builds three invariant Error rules for a purchase-event template. The rules require a card,
 * allow a single freight line, and forbid mixed layout types among the lines. The freight-line and
 * layout checks use the template-specific validation class.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventTemplateRuleCollection : RuleCollection<IPurchaseEventTemplate>
    {
        /// <summary>
        /// "CardId" and "Lines" are string names that must match the properties of
        /// IPurchaseEventTemplate.
        /// </summary>
        private const string PROPERTY_CARDID = "CardId";
        private const string PROPERTY_LINES = "Lines";

        public PurchaseEventTemplateRuleCollection()
        {
            // A missing card is an Error on the template, checked with the generic
            // ForeignKeyRequired rule.
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired,
            Severity.Error,
            PROPERTY_CARDID,
            "Card is required.",
            RuleType.Invariant));

            // The freight-line and layout rules both report against Lines.
            Add(new BusinessRule(PurchaseEventTemplateValidation.ValidationSingleFreightLine,
            Severity.Error,
            PROPERTY_LINES,
            "Must be a single freight line.",
            RuleType.Invariant));

            Add(new BusinessRule(PurchaseEventTemplateValidation.ValidationLayoutTypes,
            Severity.Error,
            PROPERTY_LINES,
            "Cannot Have Different Layout Types on the same Purchase Order Template.",
            RuleType.Invariant));
        }
    }
}
