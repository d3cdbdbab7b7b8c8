/*
 * Validates finance lines by registering one rule collection at construction, keyed by the same
 * interface given to the generic base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of FinanceLineRuleCollection on IFinanceLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IFinanceLine))]
    public class FinanceLineValidationManager : ValidationManager<IFinanceLine>
    {
        /// <summary>
        /// Only forwards companyFile to the base; no other state is held here.
        /// </summary>
        public FinanceLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection takes no arguments, so its rules cannot depend on the company
            // file passed in.
            AddBusinessRules(new FinanceLineRuleCollection().Rules);
        }
    }
}
