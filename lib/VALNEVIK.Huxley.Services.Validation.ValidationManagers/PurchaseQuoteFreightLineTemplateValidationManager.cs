/*
 * The attribute registers this manager for IPurchaseQuoteFreightLineTemplate. It has no fields and
 * leaves all logic except its rule choice to ValidationManager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteFreightLineTemplateRuleCollection on IPurchaseQuoteFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteFreightLineTemplate))]
    public class PurchaseQuoteFreightLineTemplateValidationManager : ValidationManager<IPurchaseQuoteFreightLineTemplate>
    {
        /// <summary>
        /// The company file is passed to the base constructor, which runs before the body below.
        /// </summary>
        public PurchaseQuoteFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection is made for each manager instance. Only its Rules reach the
            // base, and no reference to the collection is kept.
            AddBusinessRules(new PurchaseQuoteFreightLineTemplateRuleCollection().Rules);
        }
    }
}
