/*
 * Builds the validation manager for after-tax superannuation deduction lines on a payment event.
 * The attribute and the generic argument name the same interface, and the constructor feeds one
 * rule collection into the inherited manager.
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
    /// Runs the rules of EmployeePaymentEventSuperannuationDeductionAfterTaxLineRuleCollection on IEmployeePaymentEventSuperannuationDeductionAfterTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventSuperannuationDeductionAfterTaxLine))]
    public class EmployeePaymentEventSuperannuationDeductionAfterTaxLineValidationManager : ValidationManager<IEmployeePaymentEventSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// companyFile goes to the base constructor, which C# runs before this body.
        /// </summary>
        public EmployeePaymentEventSuperannuationDeductionAfterTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager instance builds its own collection and keeps only its Rules.
            AddBusinessRules(new EmployeePaymentEventSuperannuationDeductionAfterTaxLineRuleCollection().Rules);
        }
    }
}
