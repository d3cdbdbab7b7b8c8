/*
 * Sets up a ValidationManager for IEmployeePaymentEventFinancialLineJobAllocation: construction
 * gives the company file to the base class and then adds the Rules of a newly built rule
 * collection, and the attribute ties the manager to that interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePaymentEventFinancialLineJobAllocationRuleCollection on IEmployeePaymentEventFinancialLineJobAllocation.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventFinancialLineJobAllocation))]
    public class EmployeePaymentEventFinancialLineJobAllocationValidationManager : ValidationManager<IEmployeePaymentEventFinancialLineJobAllocation>
    {
        /// <summary>
        /// By language rule the base constructor, with the company file, completes before the body
        /// adds rules.
        /// </summary>
        public EmployeePaymentEventFinancialLineJobAllocationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once, during construction, from a collection created just for this
            // instance; nothing else here changes them.
            AddBusinessRules(new EmployeePaymentEventFinancialLineJobAllocationRuleCollection().Rules);
        }
    }
}
