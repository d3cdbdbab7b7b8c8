/*
 * Validation for IPayLiabilityEventExpenseLine comes entirely from the base ValidationManager plus
 * one rule collection loaded at construction. The attribute's type and the generic argument name
 * the same interface and must be kept in step.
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
    /// Runs the rules of PayLiabilityEventExpenseLineRuleCollection on IPayLiabilityEventExpenseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventExpenseLine))]
    public class PayLiabilityEventExpenseLineValidationManager : ValidationManager<IPayLiabilityEventExpenseLine>
    {
        /// <summary>
        /// Only a company file is needed, and it is passed unchanged to the base constructor, which
        /// runs before this body.
        /// </summary>
        public PayLiabilityEventExpenseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds its own rule collection instance and keeps only its Rules.
            AddBusinessRules(new PayLiabilityEventExpenseLineRuleCollection().Rules);
        }
    }
}
