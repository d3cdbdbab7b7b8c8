/*
 * Validation manager for IAccountBankDetail, tagged through its attribute, whose rules come from a
 * fresh AccountBankDetailRuleCollection added in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof (IAccountBankDetail))]
    public class AccountBankDetailValidationManager : ValidationManager<IAccountBankDetail>
    {
        /// <summary>
        /// Only this one-ICompanyFile constructor lets ValidationManagerDictionary accept the type.
        /// </summary>
        public AccountBankDetailValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AccountBankDetailRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
