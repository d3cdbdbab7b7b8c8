/*
 * Builds a ValidationManager typed to IEmployeePaymentEventExpenseLine: construction hands the
 * company file to the base class and then adds the Rules of a newly created rule collection, with
 * the attribute naming that interface.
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
    /// Runs the rules of EmployeePaymentEventExpenseLineRuleCollection on IEmployeePaymentEventExpenseLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventExpenseLine))]
    public class EmployeePaymentEventExpenseLineValidationManager : ValidationManager<IEmployeePaymentEventExpenseLine>
    {
        /// <summary>
        /// C# runs the base constructor, given the company file, first.
        /// </summary>
        public EmployeePaymentEventExpenseLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are loaded once per instance, from a collection made only for it.
            AddBusinessRules(new EmployeePaymentEventExpenseLineRuleCollection().Rules);
        }
    }
}
