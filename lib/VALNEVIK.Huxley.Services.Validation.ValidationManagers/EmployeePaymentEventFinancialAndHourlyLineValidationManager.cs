/*
 * Creates a ValidationManager bound to IEmployeePaymentEventFinancialAndHourlyLine: the
 * constructor passes the company file to the base class and then adds the Rules of a fresh rule
 * collection, and the attribute records which interface the manager is registered for.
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
    /// Runs the rules of EmployeePaymentEventFinancialAndHourlyLineRuleCollection on IEmployeePaymentEventFinancialAndHourlyLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventFinancialAndHourlyLine))]
    public class EmployeePaymentEventFinancialAndHourlyLineValidationManager : ValidationManager<IEmployeePaymentEventFinancialAndHourlyLine>
    {
        /// <summary>
        /// The base constructor receives the company file before this body runs.
        /// </summary>
        public EmployeePaymentEventFinancialAndHourlyLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Every manager makes its own collection and adds its Rules in a single call.
            AddBusinessRules(new EmployeePaymentEventFinancialAndHourlyLineRuleCollection().Rules);
        }
    }
}
