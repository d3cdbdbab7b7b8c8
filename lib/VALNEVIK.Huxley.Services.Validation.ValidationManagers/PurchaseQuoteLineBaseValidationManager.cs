/*
 * The attribute pairs this manager with IPurchaseQuoteLineBase. It keeps no state and defers
 * everything but its rule choice to ValidationManager.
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
    /// Runs the rules of PurchaseQuoteLineBaseRuleCollection on IPurchaseQuoteLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteLineBase))]
    public class PurchaseQuoteLineBaseValidationManager : ValidationManager<IPurchaseQuoteLineBase>
    {
        /// <summary>
        /// The base receives the company file before this body adds rules.
        /// </summary>
        public PurchaseQuoteLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh PurchaseQuoteLineBaseRuleCollection is made per instance. Only its Rules
            // reach the base.
            AddBusinessRules(new PurchaseQuoteLineBaseRuleCollection().Rules);
        }
    }
}
