/*
 * Validates ICardCustomFieldValue entities against CardCustomFieldValueRuleCollection, adding the
 * rules once, right after the base manager is set up with the company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardCustomFieldValueRuleCollection on ICardCustomFieldValue.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICardCustomFieldValue))]
    public class CardCustomFieldValueValidationManager : ValidationManager<ICardCustomFieldValue>
    {
        public CardCustomFieldValueValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added without filtering, so a change to which rules apply belongs in the
            // rule collection.
            AddBusinessRules(new CardCustomFieldValueRuleCollection().Rules);
        }
    }
}
