/*
 * Validates IAccountBudget objects using the rules of an AccountBudgetRuleCollection that is
 * created and added when each manager is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof (IAccountBudget))]
    public class AccountBudgetValidationManager : ValidationManager<IAccountBudget>
    {
        /// <summary>
        /// A new rule collection is built for each instance, and the factory creates a new instance
        /// for each request.
        /// </summary>
        public AccountBudgetValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AccountBudgetRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
