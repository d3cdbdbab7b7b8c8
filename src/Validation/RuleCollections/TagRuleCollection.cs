/*
 * Defines the tag rules: a length limit on Label and three checks on Name covering duplicates and
 * leading and trailing spaces, all reported as errors.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class TagRuleCollection : RuleCollection<ITag>
    {
        /// <summary>
        /// Property names here are literal strings, not resolved from lambdas as in the payroll
        /// collections, so they must be kept in step with ITag's property names by hand.
        /// </summary>
        private const string PROPERTY_LABEL = "Label";
        private const string PROPERTY_NAME = "Name";
        public TagRuleCollection()
        {

            // The 31-character limit appears only in the message text; no length is passed to the
            // rule here.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
                                 Severity.Error,
                                 PROPERTY_LABEL,
                                 "Tag Label maximum characters is 31",
                                 RuleType.Default));

            // Duplicate detection reports on Name, the same property as the spacing checks, while
            // the length rule reports on Label.
            Add(new BusinessRule(TagValidation.DuplicateTagTest,
                                 Severity.Error,
                                 PROPERTY_NAME,
                                 "Duplicate Tag",
                                 RuleType.Default));

            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces,
                                 Severity.Error,
                                 PROPERTY_NAME,
                                 "Tag Name cannot contain leadings spaces",
                                 RuleType.Default));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces,
                                 Severity.Error,
                                 PROPERTY_NAME,
                                 "Tag Name cannot contain trailings spaces",
                                 RuleType.Default));
        }
    }

}
