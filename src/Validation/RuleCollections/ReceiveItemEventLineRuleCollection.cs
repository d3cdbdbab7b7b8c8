/*
 * Defines the save-time checks for one line of a receive-item event: the item must be given and
 * must exist, and the unit amount must pass a minimum-value check, all as errors.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceiveItemEventLineRuleCollection : RuleCollection<IReceiveItemEventLine>
    {
        private const string PROPERTY_LINE_ITEMID = "ItemId";
        private const string PROPERTY_LINE_UNITAMOUNT = "UnitAmount";

        public ReceiveItemEventLineRuleCollection()
        {
            // Presence and existence are separate rules on ItemId, so a missing item and an
            // unknown item give different messages.
            Add(new BusinessRule(CommonBusinessRules.ItemRequired, Severity.Error, PROPERTY_LINE_ITEMID, "The item must be specificed on an item line.", RuleType.SaveOnly));
            Add(new BusinessRule(ReceiveItemEventLineValidation.ValidateLineItemIdExist, Severity.Error, PROPERTY_LINE_ITEMID, "Line Item does not exist.", RuleType.SaveOnly));
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_LINE_UNITAMOUNT, "UnitAmount should not be less than 0.", RuleType.SaveOnly));
        }
    }
}
