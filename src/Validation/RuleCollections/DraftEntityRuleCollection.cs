/*
 * Registers two error-severity rules for IDraftEntity. One requires DateOccurred, and the other
 * applies the shared string maximum-length check to the property selected by the Type lambda.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class DraftEntityRuleCollection : RuleCollection<IDraftEntity>
    {
        /// <summary>
        /// Both names are resolved once from property-selector lambdas, which ties them to the
        /// IDraftEntity members at compile time.
        /// </summary>
        private static readonly string PROPERTY_DATE_OCCURRED = ObjectDescriber.GetName<IDraftEntity, System.DateTime>(entity => entity.DateOccurred);
        private static readonly string PROPERTY_ENTITY_TYPE = ObjectDescriber.GetName<IDraftEntity, int>(entity => entity.Type);

        public DraftEntityRuleCollection()
        {
            Add(new BusinessRule(
                CommonBusinessRules.DateTimeRequired,
                Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_DATE_OCCURRED,
                "Must have a DateOccurred",
                Huxley.API.Core.Validation.RuleType.Validation));
            
            // No length is passed here, so 255 appears only in the message text.
            Add(new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Huxley.API.Core.Validation.Severity.Error,
                PROPERTY_ENTITY_TYPE,
                "EntityType should not have more than 255 characters.",
                Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
