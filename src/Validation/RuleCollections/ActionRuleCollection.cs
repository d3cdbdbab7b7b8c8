/*
 * Holds one rule for IAction: the shared StringMaxLength check on Description, reported as an
 * error.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;

    public class ActionRuleCollection: RuleCollection<IAction>
    {
        /// <summary>
        /// Passed to the single rule below as the property name it reports against.
        /// </summary>
        private const string PROPERTY_DESCRIPTION = "Description";

        public ActionRuleCollection()
        {
            // Validation for string max length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DESCRIPTION, "Description must not more than 255 characters."));
        }
    }
}
