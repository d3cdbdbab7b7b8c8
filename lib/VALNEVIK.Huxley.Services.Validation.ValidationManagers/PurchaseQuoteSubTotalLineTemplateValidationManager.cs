/*
 * The attribute pairs this manager with IPurchaseQuoteSubTotalLineTemplate. It has no state of its
 * own and leaves all logic except rule choice to ValidationManager.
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
    /// Runs the rules of PurchaseQuoteSubTotalLineTemplateRuleCollection on IPurchaseQuoteSubTotalLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteSubTotalLineTemplate))]
    public class PurchaseQuoteSubTotalLineTemplateValidationManager : ValidationManager<IPurchaseQuoteSubTotalLineTemplate>
    {
        /// <summary>
        /// The company file is passed to the base constructor before any rules are registered.
        /// </summary>
        public PurchaseQuoteSubTotalLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds a fresh rule collection and hands only its Rules to the base.
            // The collection object is then released.
            AddBusinessRules(new PurchaseQuoteSubTotalLineTemplateRuleCollection().Rules);
        }
    }
}
