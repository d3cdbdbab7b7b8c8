/*
 * The attribute registers this manager for IPurchaseOrderSubTotalLine. It has no fields and defers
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
    /// Runs the rules of PurchaseOrderSubTotalLineRuleCollection on IPurchaseOrderSubTotalLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderSubTotalLine))]
    public class PurchaseOrderSubTotalLineValidationManager : ValidationManager<IPurchaseOrderSubTotalLine>
    {
        /// <summary>
        /// The base receives the company file first, because base constructors run before the body.
        /// </summary>
        public PurchaseOrderSubTotalLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is made per instance. Its Rules reach the base, and the
            // collection itself is not kept.
            AddBusinessRules(new PurchaseOrderSubTotalLineRuleCollection().Rules);
        }
    }
}
