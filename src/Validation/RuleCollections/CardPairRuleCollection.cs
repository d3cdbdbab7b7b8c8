/*
 * Validates an ICardPair, which pairs a primary and a secondary card so their files can be
 * combined. The rules move from the presence and existence of both ids to checks on the pair
 * itself: distinct cards, an active primary, local currency, no employee cards and matching card
 * types. Every rule is an Error except the final one about differing defaults, which is a Warning.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardPairRuleCollection : RuleCollection<ICardPair>
    {
        private const string PROPERTY_PRIMARY_CARDID = "PrimaryCardId";
        private const string PROPERTY_SECONDARY_CARDID = "SecondaryCardId";

        public CardPairRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_PRIMARY_CARDID, "Primary card required"));
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_SECONDARY_CARDID, "Secondary card required"));
            Add(new BusinessRule(CommonBusinessRules.CardIdExists, Severity.Error, PROPERTY_PRIMARY_CARDID, "Primary Card must exist"));
            Add(new BusinessRule(CommonBusinessRules.CardIdExists, Severity.Error, PROPERTY_SECONDARY_CARDID, "Secondary Card must exist"));
            // Pair-level rules are keyed to PrimaryCardId unless they are registered for both ids.
            // CardNotCombinedWithItself catches a pair whose two ids name the same card.
            Add(new BusinessRule(CardPairValidation.CardNotCombinedWithItself, Severity.Error, PROPERTY_PRIMARY_CARDID, "Primary and secondary Cards have to be different"));
            Add(new BusinessRule(CardPairValidation.PrimaryCardNotInactive, Severity.Error, PROPERTY_PRIMARY_CARDID, "Primary card cannot be inactive"));
            // This rule is registered once for each id with the same message, so both card fields
            // get their own entry. The employee rule below follows the same pattern.
            Add(new BusinessRule(CardPairValidation.CardsMustBothBeLocalCurrency, Severity.Error, PROPERTY_PRIMARY_CARDID, "Primary and secondary accounts must be local currency accounts"));
            Add(new BusinessRule(CardPairValidation.CardsMustBothBeLocalCurrency, Severity.Error, PROPERTY_SECONDARY_CARDID, "Primary and secondary accounts must be local currency accounts"));
            Add(new BusinessRule(CardPairValidation.CannotCombineEmployeeCardFiles, Severity.Error, PROPERTY_PRIMARY_CARDID, "Cannot Combine Employee Card files"));
            Add(new BusinessRule(CardPairValidation.CannotCombineEmployeeCardFiles, Severity.Error, PROPERTY_SECONDARY_CARDID, "Cannot Combine Employee Card files"));
            // Type compatibility and differing defaults are reported only against SecondaryCardId.
            Add(new BusinessRule(CardPairValidation.TypesAreCompatible, Severity.Error, PROPERTY_SECONDARY_CARDID, "Card files must be of the same Card Type to be combined."));
            Add(new BusinessRule(CardPairValidation.DifferentDefaultAccountOrTaxCode, Severity.Warning, PROPERTY_SECONDARY_CARDID, "Card files have different default accounts and/or tax codes."));
        }
    }
}
