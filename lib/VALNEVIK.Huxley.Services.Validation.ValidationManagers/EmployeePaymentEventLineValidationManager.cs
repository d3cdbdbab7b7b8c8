/*
 * Builds a ValidationManager typed to IEmployeePaymentEventLine whose constructor passes the
 * company file to the base class and then adds the Rules of a new rule collection, with the
 * attribute tying the manager to that interface.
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
    /// Runs the rules of EmployeePaymentEventLineRuleCollection on IEmployeePaymentEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventLine))]
    public class EmployeePaymentEventLineValidationManager : ValidationManager<IEmployeePaymentEventLine>
    {
        /// <summary>
        /// By language rule the base constructor, given the company file, runs first.
        /// </summary>
        public EmployeePaymentEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added in one call, from a collection created just for this instance.
            AddBusinessRules(new EmployeePaymentEventLineRuleCollection().Rules);
        }
    }
}
