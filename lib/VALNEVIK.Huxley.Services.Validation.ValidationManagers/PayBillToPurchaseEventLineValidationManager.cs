/*
 * Validates pay-bill-to-purchase event lines by loading one rule collection at construction, under
 * the same interface used as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayBillToPurchaseEventLineRuleCollection on IPayBillToPurchaseEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayBillToPurchaseEventLine))]
    public class PayBillToPurchaseEventLineValidationManager : ValidationManager<IPayBillToPurchaseEventLine>
    {
        /// <summary>
        /// The base constructor receives companyFile unchanged.
        /// </summary>
        public PayBillToPurchaseEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own parameterless
            // PayBillToPurchaseEventLineRuleCollection; only its Rules reach AddBusinessRules, and
            // the collection object is dropped.
            AddBusinessRules(new PayBillToPurchaseEventLineRuleCollection().Rules);
        }
    }
}
