/*
 * Prepares a ValidationManager for IEmployeePaymentEventHourlyLine: the constructor passes the
 * company file to the base class and then adds the Rules of a freshly created rule collection, and
 * the attribute names that interface.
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
    /// Runs the rules of EmployeePaymentEventHourlyLineRuleCollection on IEmployeePaymentEventHourlyLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventHourlyLine))]
    public class EmployeePaymentEventHourlyLineValidationManager : ValidationManager<IEmployeePaymentEventHourlyLine>
    {
        /// <summary>
        /// C# runs the base constructor, given the company file, before this body.
        /// </summary>
        public EmployeePaymentEventHourlyLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are loaded once per manager, from a new collection.
            AddBusinessRules(new EmployeePaymentEventHourlyLineRuleCollection().Rules);
        }
    }
}
