/*
 * Validates nameable employee payment summary fields; the attribute argument matches the generic
 * argument, and rules are added only when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of NameableEmployeePaymentSummaryFieldRuleCollection on INameableEmployeePaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(INameableEmployeePaymentSummaryField))]
    public class NameableEmployeePaymentSummaryFieldValidationManager : ValidationManager<INameableEmployeePaymentSummaryField>
    {
        /// <summary>
        /// The base constructor takes companyFile and runs before this body.
        /// </summary>
        public NameableEmployeePaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds a new parameterless
            // NameableEmployeePaymentSummaryFieldRuleCollection, so its rules do not depend on the
            // company file; the collection object is not kept after its Rules reach
            // AddBusinessRules.
            AddBusinessRules(new NameableEmployeePaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
