/*
 * Registers one rule on the Description property of an IDescriptionLine, using the shared
 * string-length check.
 */
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class DescriptionLineRuleCollection : RuleCollection<IDescriptionLine>
    {
        private const string PROPERTY_LINE_DESCRIPTION = "Description";

        public DescriptionLineRuleCollection()
        {
            // No limit is passed to the rule; the 255 appears only in the message text.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, PROPERTY_LINE_DESCRIPTION, "Description maximum length is 255"));
        }
    }
}
