/*
 * Validation manager for IABN, tagged with RegisterHuxleyValidationManager for that type; its
 * constructor loads the rules of a new ABNRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof (IABN))]
    public class ABNValidationManager : ValidationManager<IABN>
    {
        /// <summary>
        /// The single ICompanyFile parameter matches what the factory's reflective creation
        /// requires.
        /// </summary>
        public ABNValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ABNRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
