/*
 * Validates pay liability event deduction lines by loading one rule collection during
 * construction; the interface named in the registration attribute is the same one the generic base
 * is closed over.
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
    /// Runs the rules of PayLiabilityEventDeductionLineRuleCollection on IPayLiabilityEventDeductionLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventDeductionLine))]
    public class PayLiabilityEventDeductionLineValidationManager : ValidationManager<IPayLiabilityEventDeductionLine>
    {
        /// <summary>
        /// companyFile is forwarded unchanged to the base constructor, which completes first.
        /// </summary>
        public PayLiabilityEventDeductionLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates a new PayLiabilityEventDeductionLineRuleCollection with no
            // arguments, so its rules cannot depend on the company file; only its Rules are passed
            // to AddBusinessRules, and the collection object is not stored.
            AddBusinessRules(new PayLiabilityEventDeductionLineRuleCollection().Rules);
        }
    }
}
