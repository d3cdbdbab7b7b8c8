/*
 * The attribute keys this manager to IPurchaseOrderTemplate. It adds a single rule set to the
 * stateless-here ValidationManager subclass.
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
    /// Runs the rules of PurchaseOrderTemplateRuleCollection on IPurchaseOrderTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderTemplate))]
    public class PurchaseOrderTemplateValidationManager : ValidationManager<IPurchaseOrderTemplate>
    {
        /// <summary>
        /// The company file goes to the base constructor, which completes before the rules are
        /// added.
        /// </summary>
        public PurchaseOrderTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the Rules of a newly built collection are handed on. No reference to the
            // collection remains.
            AddBusinessRules(new PurchaseOrderTemplateRuleCollection().Rules);
        }
    }
}
