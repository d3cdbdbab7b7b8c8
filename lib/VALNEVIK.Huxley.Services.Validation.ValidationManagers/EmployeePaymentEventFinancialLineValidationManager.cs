/*
 * Builds a ValidationManager typed to IEmployeePaymentEventFinancialLine whose constructor hands
 * the company file to the base class and then adds the Rules of a new rule collection, with the
 * attribute naming the registered interface.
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
    /// Runs the rules of EmployeePaymentEventFinancialLineRuleCollection on IEmployeePaymentEventFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventFinancialLine))]
    public class EmployeePaymentEventFinancialLineValidationManager : ValidationManager<IEmployeePaymentEventFinancialLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which runs first.
        /// </summary>
        public EmployeePaymentEventFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own collection and adds its Rules in one call.
            AddBusinessRules(new EmployeePaymentEventFinancialLineRuleCollection().Rules);
        }
    }
}
