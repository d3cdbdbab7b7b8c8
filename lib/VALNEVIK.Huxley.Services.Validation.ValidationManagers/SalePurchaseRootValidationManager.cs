/*
 * Validates entities of the sale/purchase root interface. The base manager gets the company file,
 * then the rules from one collection, and carries out the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SalePurchaseRootRuleCollection on ISalePurchaseRoot.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISalePurchaseRoot))]
    public class SalePurchaseRootValidationManager : ValidationManager<ISalePurchaseRoot>
    {
        public SalePurchaseRootValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after base construction, so the rules go to an initialised base.
            AddBusinessRules(new SalePurchaseRootRuleCollection().Rules);
        }
    }
}
