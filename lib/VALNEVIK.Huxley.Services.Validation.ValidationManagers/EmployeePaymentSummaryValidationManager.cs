/*
 * Builds the validation manager for employee payment summaries from the rules of a single
 * collection added at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePaymentSummaryRuleCollection on IEmployeePaymentSummary.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentSummary))]
    public class EmployeePaymentSummaryValidationManager : ValidationManager<IEmployeePaymentSummary>
    {
        /// <summary>
        /// The base receives companyFile and finishes before this body runs.
        /// </summary>
        public EmployeePaymentSummaryValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the collection's Rules are passed on; the collection itself is discarded.
            AddBusinessRules(new EmployeePaymentSummaryRuleCollection().Rules);
        }
    }
}
