/*
 * Prepares a ValidationManager for IEmployeePaymentEventDeductionLine: the constructor gives the
 * company file to the base class and then adds the Rules of a newly built rule collection, and the
 * attribute marks the interface served.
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
    /// Runs the rules of EmployeePaymentEventDeductionLineRuleCollection on IEmployeePaymentEventDeductionLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventDeductionLine))]
    public class EmployeePaymentEventDeductionLineValidationManager : ValidationManager<IEmployeePaymentEventDeductionLine>
    {
        /// <summary>
        /// The company file goes to the base constructor, which C# runs before this body.
        /// </summary>
        public EmployeePaymentEventDeductionLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and adds its Rules once.
            AddBusinessRules(new EmployeePaymentEventDeductionLineRuleCollection().Rules);
        }
    }
}
