/*
 * Validates pay bill event line base entities; the registered interface matches the generic
 * argument, and one rule collection is loaded during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayBillEventLineBaseRuleCollection on IPayBillEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayBillEventLineBase))]
    public class PayBillEventLineBaseValidationManager : ValidationManager<IPayBillEventLineBase>
    {
        /// <summary>
        /// Passes companyFile to the base class before the body runs.
        /// </summary>
        public PayBillEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new parameterless PayBillEventLineBaseRuleCollection supplies the rules, and only
            // its Rules value outlives this call.
            AddBusinessRules(new PayBillEventLineBaseRuleCollection().Rules);
        }
    }
}
