/*
 * Validates IBuyingSellingDetails objects with the rules of a BuyingSellingDetailsRuleCollection,
 * added when each instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBuyingSellingDetails))]
    public class BuyingSellingDetailsValidationManager : ValidationManager<IBuyingSellingDetails>
    {
        /// <summary>
        /// Has the public single-ICompanyFile constructor that registration in
        /// ValidationManagerDictionary checks for.
        /// </summary>
        public BuyingSellingDetailsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BuyingSellingDetailsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
