/*
 * Validation manager for ITaxCodePair, using business rules from a TaxCodePairRuleCollection built
 * in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ITaxCodePair))]
    public class TaxCodePairValidationManager : ValidationManager<ITaxCodePair>
    {
        /// <summary>
        /// The single ICompanyFile parameter is forwarded to the base ValidationManager.
        /// </summary>
        public TaxCodePairValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new TaxCodePairRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
