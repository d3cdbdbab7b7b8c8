/*
 * Registers one rule on an IEventRoot: the Memo property goes through the shared string-length
 * check, with a message quoting 255.
 */
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EventRootRuleCollection : RuleCollection<IEventRoot>
    {
        private const string PROPERTY_MEMO = "Memo";

        public EventRootRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, PROPERTY_MEMO, "Memo maximum length is 255"));
        }
    }
}
