/*
 * Validation manager for IBankingDetails that adds the rules of a new BankingDetailsRuleCollection
 * in its constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBankingDetails))]
    public class BankingDetailsValidationManager : ValidationManager<IBankingDetails>
    {
        /// <summary>
        /// The sole ICompanyFile parameter is the signature required both for registration and for
        /// reflective creation.
        /// </summary>
        public BankingDetailsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BankingDetailsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
