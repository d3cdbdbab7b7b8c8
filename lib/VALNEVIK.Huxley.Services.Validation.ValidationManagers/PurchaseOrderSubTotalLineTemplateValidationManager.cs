/*
 * The attribute ties this manager to IPurchaseOrderSubTotalLineTemplate. It only feeds one rule
 * set into the ValidationManager base, which keeps all state.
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
    /// Runs the rules of PurchaseOrderSubTotalLineTemplateRuleCollection on IPurchaseOrderSubTotalLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderSubTotalLineTemplate))]
    public class PurchaseOrderSubTotalLineTemplateValidationManager : ValidationManager<IPurchaseOrderSubTotalLineTemplate>
    {
        /// <summary>
        /// The company file is passed through to the base constructor before any rules are
        /// registered.
        /// </summary>
        public PurchaseOrderSubTotalLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction creates its own rule collection and hands only its Rules to the
            // base. The collection object is then released.
            AddBusinessRules(new PurchaseOrderSubTotalLineTemplateRuleCollection().Rules);
        }
    }
}
