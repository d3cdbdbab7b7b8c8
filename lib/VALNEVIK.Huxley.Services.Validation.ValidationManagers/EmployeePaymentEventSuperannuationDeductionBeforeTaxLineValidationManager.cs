/*
 * Builds the validation manager for before-tax superannuation deduction lines on a payment event.
 * The constructor hands the inherited manager the rules of one freshly built collection, and the
 * attribute names the same interface as the generic argument.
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
    /// Runs the rules of EmployeePaymentEventSuperannuationDeductionBeforeTaxLineRuleCollection on IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine))]
    public class EmployeePaymentEventSuperannuationDeductionBeforeTaxLineValidationManager : ValidationManager<IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine>
    {
        /// <summary>
        /// No null check is made here; companyFile passes straight to the base constructor, which
        /// completes first.
        /// </summary>
        public EmployeePaymentEventSuperannuationDeductionBeforeTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection takes no arguments, so its rules are built without the company file.
            AddBusinessRules(new EmployeePaymentEventSuperannuationDeductionBeforeTaxLineRuleCollection().Rules);
        }
    }
}
