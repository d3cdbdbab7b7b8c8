/*
 * Validation manager for IBankFeedRule; the constructor hands the rules of a
 * BankFeedRuleRuleCollection to AddBusinessRules.
 */
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankFeedRule))]
    public class BankFeedRuleValidationManager : ValidationManager<IBankFeedRule>
    {
        /// <summary>
        /// Reached through reflection with the company file, like every manager whose constructor
        /// takes only an ICompanyFile.
        /// </summary>
        public BankFeedRuleValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankFeedRuleRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
