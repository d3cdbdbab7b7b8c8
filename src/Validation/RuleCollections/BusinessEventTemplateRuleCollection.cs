/*
 * Registers the single validation rule for IBusinessEventTemplate. It is an error keyed to
 * CategoryId that checks, through CommonBusinessRules.CategoryIdExists, that the chosen category
 * still exists.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BusinessEventTemplateRuleCollection : RuleCollection<IBusinessEventTemplate>
    {
        private const string PROPERTY_CATEGORYID = "CategoryId";

        public BusinessEventTemplateRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.CategoryIdExists, Severity.Error, PROPERTY_CATEGORYID, "Category no longer exists"));
        }
    }
}
