/*
 * Loads one rule collection into the base ValidationManager for IPurchaseOrderHeaderLine and adds
 * nothing else. The attribute's type equals the generic argument and the two must stay in step.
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
    /// Runs the rules of PurchaseOrderHeaderLineRuleCollection on IPurchaseOrderHeaderLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderHeaderLine))]
    public class PurchaseOrderHeaderLineValidationManager : ValidationManager<IPurchaseOrderHeaderLine>
    {
        /// <summary>
        /// Takes only the company file and passes it to the base constructor, which completes
        /// first.
        /// </summary>
        public PurchaseOrderHeaderLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built with no arguments, so every instance loads an identical rule
            // set in one call.
            AddBusinessRules(new PurchaseOrderHeaderLineRuleCollection().Rules);
        }
    }
}
