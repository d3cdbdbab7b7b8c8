/*
 * Sets up validation of IPayLiabilityEventSuperannuationDeductionBeforeTaxLine by loading one rule
 * collection into the inherited ValidationManager. No other members exist, so behaviour beyond
 * rule loading is the base class's. The attribute's interface equals the generic argument and the
 * two should stay aligned.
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
    /// Runs the rules of PayLiabilityEventSuperannuationDeductionBeforeTaxLineRuleCollection on IPayLiabilityEventSuperannuationDeductionBeforeTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventSuperannuationDeductionBeforeTaxLine))]
    public class PayLiabilityEventSuperannuationDeductionBeforeTaxLineValidationManager : ValidationManager<IPayLiabilityEventSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// The company file is forwarded as is; the base constructor completes before rules are
        /// added below.
        /// </summary>
        public PayLiabilityEventSuperannuationDeductionBeforeTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a freshly created collection built with no inputs, so the same rule
            // set is loaded regardless of which company file is supplied.
            AddBusinessRules(new PayLiabilityEventSuperannuationDeductionBeforeTaxLineRuleCollection().Rules);
        }
    }
}
