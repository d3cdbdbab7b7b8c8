/*
 * Validation manager for IBankFeedRuleAccount; its constructor adds the rules of a new
 * BankFeedRuleAccountRuleCollection to the base manager.
 */
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankFeedRuleAccount))]
    public class BankFeedRuleAccountValidationManager : ValidationManager<IBankFeedRuleAccount>
    {
        /// <summary>
        /// The factory creates it with the company file through this single-parameter constructor.
        /// </summary>
        public BankFeedRuleAccountValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankFeedRuleAccountRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
