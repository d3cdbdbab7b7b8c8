/*
 * Validates IBankFeedRuleAllocation objects using the business rules of a
 * BankFeedRuleAllocationRuleCollection built in the constructor.
 */
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankFeedRuleAllocation))]
    public class BankFeedRuleAllocationValidationManager : ValidationManager<IBankFeedRuleAllocation>
    {
        /// <summary>
        /// Keeping exactly one ICompanyFile parameter is what lets ValidationManagerDictionary
        /// accept this type.
        /// </summary>
        public BankFeedRuleAllocationValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankFeedRuleAllocationRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
