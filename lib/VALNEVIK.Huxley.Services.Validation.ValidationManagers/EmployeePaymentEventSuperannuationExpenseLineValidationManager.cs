/*
 * Builds the validation manager for superannuation expense lines on a payment event by loading one
 * rule collection into the generic ValidationManager base during construction.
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
    /// Runs the rules of EmployeePaymentEventSuperannuationExpenseLineRuleCollection on IEmployeePaymentEventSuperannuationExpenseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventSuperannuationExpenseLine))]
    public class EmployeePaymentEventSuperannuationExpenseLineValidationManager : ValidationManager<IEmployeePaymentEventSuperannuationExpenseLine>
    {
        /// <summary>
        /// The base constructor runs with companyFile before any rules are added.
        /// </summary>
        public EmployeePaymentEventSuperannuationExpenseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection object is not stored; only the Rules it exposes reach
            // AddBusinessRules.
            AddBusinessRules(new EmployeePaymentEventSuperannuationExpenseLineRuleCollection().Rules);
        }
    }
}
