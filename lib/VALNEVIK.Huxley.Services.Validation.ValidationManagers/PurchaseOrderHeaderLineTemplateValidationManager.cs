/*
 * IPurchaseOrderHeaderLineTemplate is validated by the inherited ValidationManager using rules
 * from one collection added at construction. The attribute and generic argument name the same
 * interface and must be kept matching.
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
    /// Runs the rules of PurchaseOrderHeaderLineTemplateRuleCollection on IPurchaseOrderHeaderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderHeaderLineTemplate))]
    public class PurchaseOrderHeaderLineTemplateValidationManager : ValidationManager<IPurchaseOrderHeaderLineTemplate>
    {
        /// <summary>
        /// The company file is forwarded as is to the base constructor before this body executes.
        /// </summary>
        public PurchaseOrderHeaderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per manager supplies the rules; only its Rules are kept, added
            // once.
            AddBusinessRules(new PurchaseOrderHeaderLineTemplateRuleCollection().Rules);
        }
    }
}
