/*
 * Loads the rules of StandardEmployeePaymentSummaryFieldRuleCollection into a ValidationManager
 * for IStandardEmployeePaymentSummaryField when constructed. The attribute and the generic
 * argument name the same interface and must stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of StandardEmployeePaymentSummaryFieldRuleCollection on IStandardEmployeePaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IStandardEmployeePaymentSummaryField))]
    public class StandardEmployeePaymentSummaryFieldValidationManager : ValidationManager<IStandardEmployeePaymentSummaryField>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it completes before the rules
        /// are added.
        /// </summary>
        public StandardEmployeePaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection is created per manager; just its Rules go to the base and the
            // collection object is not kept.
            AddBusinessRules(new StandardEmployeePaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
