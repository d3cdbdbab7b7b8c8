/*
 * A manager for IPurchaseOrderFreightLine whose only added work is loading one rule collection
 * into the inherited ValidationManager. The attribute's interface repeats the generic argument.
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
    /// Runs the rules of PurchaseOrderFreightLineRuleCollection on IPurchaseOrderFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderFreightLine))]
    public class PurchaseOrderFreightLineValidationManager : ValidationManager<IPurchaseOrderFreightLine>
    {
        /// <summary>
        /// Only the company file is needed; it goes unchanged to the base constructor, which runs
        /// first.
        /// </summary>
        public PurchaseOrderFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new parameterless collection provides the rules, so the same set loads whatever
            // company file is passed.
            AddBusinessRules(new PurchaseOrderFreightLineRuleCollection().Rules);
        }
    }
}
