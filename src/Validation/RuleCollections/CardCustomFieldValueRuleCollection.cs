/*
 * Registers one Error rule for ICardCustomFieldValue that keeps the Value string within the shared
 * StringMaxLength check, stated as 255 characters in the message.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardCustomFieldValueRuleCollection : RuleCollection<ICardCustomFieldValue>
    {
        private const string PROPERTY_VALUE = "Value";
        public CardCustomFieldValueRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_VALUE, "Value should not have more than 255 characters."));
        }
    }
}
