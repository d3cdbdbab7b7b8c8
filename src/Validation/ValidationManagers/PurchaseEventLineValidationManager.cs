/*
 * Validates IPurchaseEventLine objects with rules from a PurchaseEventLineRuleCollection created
 * and added in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IPurchaseEventLine))]
    public class PurchaseEventLineValidationManager : ValidationManager<IPurchaseEventLine>
    {
        /// <summary>
        /// This one-ICompanyFile constructor is required both for registration and for creation by
        /// the factory.
        /// </summary>
        public PurchaseEventLineValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new PurchaseEventLineRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
