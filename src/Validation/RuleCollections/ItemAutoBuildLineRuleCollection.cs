/*
 * Registers two rules for one line of an item auto-build, both at Envelope severity.
 * ComponentQuantity must pass CommonBusinessRules.DoubleGreaterThanZero, and
 * ComponentInventoriedItemId must pass ItemAutoBuildLineValidation.ValidateComponentIdExists.
 */
using System.ComponentModel;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemAutoBuildLineRuleCollection : RuleCollection<IItemAutoBuildLine>
    {
        /// <summary>
        /// These key strings must match the IItemAutoBuildLine member names exactly.
        /// </summary>
        private const string PROPERTY_ITEMAUTOBUILDLINE_COMP_QUANTITY = "ComponentQuantity";
        private const string PROPERTY_ITEMAUTOBUILDLINE_COMP_ID = "ComponentInventoriedItemId";

        public ItemAutoBuildLineRuleCollection()
            : base()
        {
            // This is a strict bound: per its message, a quantity of exactly 0 fails. The
            // DecimalMinValue rules elsewhere have messages that allow 0.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.DoubleGreaterThanZero),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILDLINE_COMP_QUANTITY,
                "Component quantity must be greater than 0.",
                RuleType.Rule));

            Add(new BusinessRule(
                new BusinessRuleHandler(ItemAutoBuildLineValidation.ValidateComponentIdExists),
                Severity.Envelope,
                PROPERTY_ITEMAUTOBUILDLINE_COMP_ID,
                "Component Item Id is not valid.",
                RuleType.Rule));
        }
    }
}
