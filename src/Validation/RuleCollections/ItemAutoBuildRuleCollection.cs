/*
 * Registers four rules for an item auto-build, all at Envelope severity: two on QuantityBuilt and
 * two on BuiltInventoriedItemId. The id rules use ItemAutoBuildValidation for a duplicate check
 * and an existence check. The quantity rules combine CommonBusinessRules.DoubleMinValue with
 * DoubleNotZero.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemAutoBuildRuleCollection : RuleCollection<IItemAutoBuild>
    {
        private const string PROPERTY_ITEMAUTOBUILD_QUANTITY_BUILT = "QuantityBuilt";
        private const string PROPERTY_ITEMAUTOBUILD_BUILTINVITEM_ID = "BuiltInventoriedItemId";

        public ItemAutoBuildRuleCollection()
            : base()
        {
            // No minimum is passed to this rule; only the message states the bound as 1.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.DoubleMinValue),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILD_QUANTITY_BUILT,
                "Built quantity must be greater than or equal to 1.",
                RuleType.Rule));

            // This rule carries the same message as the rule above, so a caller sees identical
            // text from either handler and cannot tell from the message which check failed.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.DoubleNotZero),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILD_QUANTITY_BUILT,
                "Built quantity must be greater than or equal to 1.",
                RuleType.Rule));

            Add(new BusinessRule(
                new BusinessRuleHandler(ItemAutoBuildValidation.DuplicateBuiltItemID),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILD_BUILTINVITEM_ID,
                "Built Inventoried Item ID is duplicated.",
                RuleType.Rule));

            Add(new BusinessRule(
                new BusinessRuleHandler(ItemAutoBuildValidation.ValidateBuiltItemIdExists),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILD_BUILTINVITEM_ID,
                "Built Inventoried Item ID is not valid.",
                RuleType.Rule));
        }
    }
}
