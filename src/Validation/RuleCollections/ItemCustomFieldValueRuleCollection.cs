/*
 * Registers one rule on IItemCustomFieldValue: Value goes through the shared string-length check.
 * No limit is passed here; only the message states 30.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemCustomFieldValueRuleCollection : RuleCollection<IItemCustomFieldValue>
    {
        private const string PROPERTY_VALUE = "Value";

        public ItemCustomFieldValueRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, PROPERTY_VALUE, "Custom Field Value Max Length 30."));
        }
    }
}
