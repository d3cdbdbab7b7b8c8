/*
 * Builds the validation manager for tax lines on a payment event. The attribute ties the class to
 * the same interface used as the generic argument, and its rules come from one collection.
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
    /// Runs the rules of EmployeePaymentEventTaxLineRuleCollection on IEmployeePaymentEventTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventTaxLine))]
    public class EmployeePaymentEventTaxLineValidationManager : ValidationManager<IEmployeePaymentEventTaxLine>
    {
        /// <summary>
        /// companyFile is forwarded unchanged to the base.
        /// </summary>
        public EmployeePaymentEventTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created for every manager instance.
            AddBusinessRules(new EmployeePaymentEventTaxLineRuleCollection().Rules);
        }
    }
}
