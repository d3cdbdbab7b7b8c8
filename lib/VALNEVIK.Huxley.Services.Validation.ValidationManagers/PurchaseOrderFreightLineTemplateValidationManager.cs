/*
 * Validation of IPurchaseOrderFreightLineTemplate is the base ValidationManager plus rules from
 * one collection loaded in the constructor. The attribute names the same interface as the generic
 * argument, and they must stay in step.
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
    /// Runs the rules of PurchaseOrderFreightLineTemplateRuleCollection on IPurchaseOrderFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderFreightLineTemplate))]
    public class PurchaseOrderFreightLineTemplateValidationManager : ValidationManager<IPurchaseOrderFreightLineTemplate>
    {
        /// <summary>
        /// The company file passes straight to the base class, which is set up before any rule is
        /// added.
        /// </summary>
        public PurchaseOrderFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and adds its Rules in a single call, so all
            // rules are present once construction ends.
            AddBusinessRules(new PurchaseOrderFreightLineTemplateRuleCollection().Rules);
        }
    }
}
