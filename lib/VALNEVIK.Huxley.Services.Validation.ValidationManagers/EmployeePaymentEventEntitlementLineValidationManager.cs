/*
 * Sets up a ValidationManager for IEmployeePaymentEventEntitlementLine, passing the company file
 * to the base class and then adding the Rules of a new rule collection, while the attribute names
 * the registered interface.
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
    /// Runs the rules of EmployeePaymentEventEntitlementLineRuleCollection on IEmployeePaymentEventEntitlementLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventEntitlementLine))]
    public class EmployeePaymentEventEntitlementLineValidationManager : ValidationManager<IEmployeePaymentEventEntitlementLine>
    {
        /// <summary>
        /// The base constructor takes the company file and finishes before rules are added.
        /// </summary>
        public EmployeePaymentEventEntitlementLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per manager; its Rules are added in one call.
            AddBusinessRules(new EmployeePaymentEventEntitlementLineRuleCollection().Rules);
        }
    }
}
