/*
 * Sets up validation for the sale/purchase interface by passing the company file to the base
 * manager and adding one rule collection's rules for it to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SalePurchaseRuleCollection on ISalePurchase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISalePurchase))]
    public class SalePurchaseValidationManager : ValidationManager<ISalePurchase>
    {
        public SalePurchaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the collection's Rules list is handed on, and the collection object is dropped.
            AddBusinessRules(new SalePurchaseRuleCollection().Rules);
        }
    }
}
