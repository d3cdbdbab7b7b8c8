/*
 * Validation manager for IBankFeedRuleCondition, tagged by RegisterHuxleyValidationManager, whose
 * rules come from a new BankFeedRuleConditionRuleCollection.
 */
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankFeedRuleCondition))]
    public class BankFeedRuleConditionValidationManager : ValidationManager<IBankFeedRuleCondition>
    {
        /// <summary>
        /// Base construction with the company file happens first, and then the rule collection's
        /// Rules are added.
        /// </summary>
        public BankFeedRuleConditionValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankFeedRuleConditionRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
