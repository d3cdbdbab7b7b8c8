/*
 * The attribute keys this manager to IPurchaseQuoteLineTemplateBase. Its only work is to load one
 * rule set into the ValidationManager base, which holds all state.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteLineTemplateBaseRuleCollection on IPurchaseQuoteLineTemplateBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteLineTemplateBase))]
    public class PurchaseQuoteLineTemplateBaseValidationManager : ValidationManager<IPurchaseQuoteLineTemplateBase>
    {
        /// <summary>
        /// The company file goes directly to the base constructor, ahead of any rule registration.
        /// </summary>
        public PurchaseQuoteLineTemplateBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction builds its own collection and passes only its Rules to
            // AddBusinessRules. No reference to the collection remains.
            AddBusinessRules(new PurchaseQuoteLineTemplateBaseRuleCollection().Rules);
        }
    }
}
