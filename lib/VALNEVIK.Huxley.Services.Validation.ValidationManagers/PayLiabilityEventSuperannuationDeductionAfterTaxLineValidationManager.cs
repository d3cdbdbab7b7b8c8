/*
 * Sets up validation of IPayLiabilityEventSuperannuationDeductionAfterTaxLine: the class adds no
 * members of its own, so every check it performs comes from the inherited ValidationManager and
 * the rules loaded in its constructor. The interface named in the attribute matches the generic
 * argument and both need to move together.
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
    /// Runs the rules of PayLiabilityEventSuperannuationDeductionAfterTaxLineRuleCollection on IPayLiabilityEventSuperannuationDeductionAfterTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventSuperannuationDeductionAfterTaxLine))]
    public class PayLiabilityEventSuperannuationDeductionAfterTaxLineValidationManager : ValidationManager<IPayLiabilityEventSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// Construction takes only the company file, which goes straight to the base class before
        /// the body runs.
        /// </summary>
        public PayLiabilityEventSuperannuationDeductionAfterTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection is made per manager and its Rules are handed to the base in a
            // single call, so the full rule set is in place once construction ends.
            AddBusinessRules(new PayLiabilityEventSuperannuationDeductionAfterTaxLineRuleCollection().Rules);
        }
    }
}
