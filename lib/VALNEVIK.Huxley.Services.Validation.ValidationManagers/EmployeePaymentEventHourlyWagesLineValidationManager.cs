/*
 * Sets up a ValidationManager for IEmployeePaymentEventHourlyWagesLine, handing the company file
 * to the base class and then adding the Rules of a new rule collection, while the attribute
 * records the interface served.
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
    /// Runs the rules of EmployeePaymentEventHourlyWagesLineRuleCollection on IEmployeePaymentEventHourlyWagesLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventHourlyWagesLine))]
    public class EmployeePaymentEventHourlyWagesLineValidationManager : ValidationManager<IEmployeePaymentEventHourlyWagesLine>
    {
        /// <summary>
        /// The base constructor takes the company file and finishes before rules are added.
        /// </summary>
        public EmployeePaymentEventHourlyWagesLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per instance; all its Rules are added in this single call.
            AddBusinessRules(new EmployeePaymentEventHourlyWagesLineRuleCollection().Rules);
        }
    }
}
