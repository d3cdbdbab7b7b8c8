/*
 * Ties IPayLiabilityEventSuperannuationExpenseLine to a validation manager whose only added work
 * is loading one rule collection during construction. The type given to the attribute is the same
 * interface used as the generic argument, and they must agree.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayLiabilityEventSuperannuationExpenseLineRuleCollection on IPayLiabilityEventSuperannuationExpenseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventSuperannuationExpenseLine))]
    public class PayLiabilityEventSuperannuationExpenseLineValidationManager : ValidationManager<IPayLiabilityEventSuperannuationExpenseLine>
    {
        /// <summary>
        /// Needs nothing but a company file, which is passed directly to the base
        /// ValidationManager.
        /// </summary>
        public PayLiabilityEventSuperannuationExpenseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is instantiated per manager; only its Rules property is used,
            // and the collection object itself is not kept.
            AddBusinessRules(new PayLiabilityEventSuperannuationExpenseLineRuleCollection().Rules);
        }
    }
}
