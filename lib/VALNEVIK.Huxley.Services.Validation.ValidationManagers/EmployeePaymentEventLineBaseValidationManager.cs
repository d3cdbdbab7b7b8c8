/*
 * Creates a ValidationManager bound to IEmployeePaymentEventLineBase: construction gives the
 * company file to the base class and then adds the Rules of a newly built rule collection, and the
 * attribute names that base interface as the one this manager is registered for.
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
    /// Runs the rules of EmployeePaymentEventLineBaseRuleCollection on IEmployeePaymentEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventLineBase))]
    public class EmployeePaymentEventLineBaseValidationManager : ValidationManager<IEmployeePaymentEventLineBase>
    {
        /// <summary>
        /// The base constructor receives the company file and runs before this body.
        /// </summary>
        public EmployeePaymentEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager makes its own collection and adds its Rules once, during construction
            // only.
            AddBusinessRules(new EmployeePaymentEventLineBaseRuleCollection().Rules);
        }
    }
}
