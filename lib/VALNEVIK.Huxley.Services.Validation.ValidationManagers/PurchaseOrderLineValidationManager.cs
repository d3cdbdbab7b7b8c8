/*
 * The attribute keys this manager to IPurchaseOrderLine. It holds no state and adds one rule set
 * to ValidationManager.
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
    /// Runs the rules of PurchaseOrderLineRuleCollection on IPurchaseOrderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderLine))]
    public class PurchaseOrderLineValidationManager : ValidationManager<IPurchaseOrderLine>
    {
        /// <summary>
        /// The base constructor takes the company file and runs before this body.
        /// </summary>
        public PurchaseOrderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The new collection's Rules go to the base. The collection itself is not stored
            // anywhere in this class.
            AddBusinessRules(new PurchaseOrderLineRuleCollection().Rules);
        }
    }
}
