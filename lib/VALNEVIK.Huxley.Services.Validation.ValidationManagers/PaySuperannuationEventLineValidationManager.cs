/*
 * IPaySuperannuationEventLine is validated by the base ValidationManager using rules loaded from
 * one collection at construction time. The interface in the attribute equals the generic argument
 * and the two must change together.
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
    /// Runs the rules of PaySuperannuationEventLineRuleCollection on IPaySuperannuationEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaySuperannuationEventLine))]
    public class PaySuperannuationEventLineValidationManager : ValidationManager<IPaySuperannuationEventLine>
    {
        /// <summary>
        /// The base class is initialised with the company file before this body executes.
        /// </summary>
        public PaySuperannuationEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager instance creates its own collection; only its Rules are passed on, in
            // one call.
            AddBusinessRules(new PaySuperannuationEventLineRuleCollection().Rules);
        }
    }
}
