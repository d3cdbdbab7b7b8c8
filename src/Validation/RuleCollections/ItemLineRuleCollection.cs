/*
 * Registers three rules for an item line, all at Envelope severity: a lower bound on UnitAmount, a
 * valid-item check on ItemId through ItemLineValidation, and an upper bound on PercentDiscount.
 * Neither bound is passed in here; only the messages state them, as 0 and 100.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Summary description for ItemLineRuleCollection
    /// </summary>
    public class ItemLineRuleCollection : RuleCollection<IItemLine>
    {
        /// <summary>
        /// These keys are literal strings that must match the IItemLine member names.
        /// </summary>
        private const string PROPERTY_UNIT_AMOUNT = "UnitAmount";
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_PERCENT_DISCOUNT = "PercentDiscount";

        public ItemLineRuleCollection()
            : base()
        {
            Add(new BusinessRule
                (
                new BusinessRuleHandler(CommonBusinessRules.DecimalMinValue),
                Severity.Envelope,
                PROPERTY_UNIT_AMOUNT,
                "UnitAmount should not be less than 0.",
                RuleType.Rule
                ));

            Add(new BusinessRule
                (
                new BusinessRuleHandler(ItemLineValidation.ValidateItemId),
                Severity.Envelope,
                PROPERTY_ITEM_ID,
                "ItemLine must have a valid ItemId.",
                RuleType.Rule
                ));

            // DecimalMaxValue here mirrors DecimalMinValue on UnitAmount above. Per its message, a
            // discount of exactly 100 passes.
            Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.DecimalMaxValue),
                Severity.Envelope,
                PROPERTY_PERCENT_DISCOUNT,
                "PercentDiscount should not be more than 100.",
                RuleType.Rule
            ));
        }
    }
}
