/*
 * Registers two rules for a build-item event line, both at Envelope severity.
 * InventoryBuildItemEventLineValidation.ValidateItemID checks ItemId, and
 * CommonBusinessRules.DecimalMinValue enforces on UnitAmount the lower bound that the message
 * states as 0.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class InventoryBuildItemEventLineRuleCollection : RuleCollection<IBuildItemEventLine>
    {
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_LINE_UNITAMOUNT = "UnitAmount";

        public InventoryBuildItemEventLineRuleCollection()
            : base()
        {
            // One handler and one message cover three cases named in the text: a missing id, an id
            // that does not exist, and an invalid build item id. The message alone therefore does
            // not say which of the three occurred.
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryBuildItemEventLineValidation.ValidateItemID),
                    Severity.Envelope,
                    PROPERTY_ITEM_ID,
                    "Item Id is required or does not exist or invalid build item id",
                    RuleType.Rule
                ));

            Add(new BusinessRule
                (
                    new BusinessRuleHandler(CommonBusinessRules.DecimalMinValue),
                    Severity.Envelope,
                    PROPERTY_LINE_UNITAMOUNT,
                    "UnitAmount should not be less than 0.",
                    RuleType.Rule
                ));
        }
    }
}
