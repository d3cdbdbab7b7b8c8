/*
 * Gives IAccountBalance a validation manager whose rules are fixed at construction. The base
 * ValidationManager receives the company file first, and then the collection's rules are added.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of AccountBalanceRuleCollection on IAccountBalance.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IAccountBalance))]
    public class AccountBalanceValidationManager : ValidationManager<IAccountBalance>
    {
        public AccountBalanceValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds its own collection instance and keeps only its Rules.
            AddBusinessRules(new AccountBalanceRuleCollection().Rules);
        }
    }
}
