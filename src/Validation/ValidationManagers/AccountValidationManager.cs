/*
 * Checks IAccount objects against the rules that the constructor passes in from a new
 * AccountRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IAccount))]
    public class AccountValidationManager : ValidationManager<IAccount>
    {
        /// <summary>
        /// Constructed through reflection with the company file, like the other registered
        /// managers.
        /// </summary>
        public AccountValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AccountRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
