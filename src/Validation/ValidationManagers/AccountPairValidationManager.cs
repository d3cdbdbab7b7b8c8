/*
 * Validation manager for IAccountPair whose constructor adds the rules of a new
 * AccountPairRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IAccountPair))]
    public class AccountPairValidationManager : ValidationManager<IAccountPair>
    {
        /// <summary>
        /// The signature must stay a single ICompanyFile, or ValidationManagerDictionary.Add throws
        /// for this type.
        /// </summary>
        public AccountPairValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AccountPairRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
