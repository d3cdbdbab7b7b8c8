/*
 * Loads the rules of StandardPaymentSummaryFieldRuleCollection into a ValidationManager for
 * IStandardPaymentSummaryField on construction. The attribute's interface and the generic argument
 * are the same, so change both together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of StandardPaymentSummaryFieldRuleCollection on IStandardPaymentSummaryField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IStandardPaymentSummaryField))]
    public class StandardPaymentSummaryFieldValidationManager : ValidationManager<IStandardPaymentSummaryField>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs before the
        /// body.
        /// </summary>
        public StandardPaymentSummaryFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own rule collection; only its Rules reach the base and the
            // collection is not stored.
            AddBusinessRules(new StandardPaymentSummaryFieldRuleCollection().Rules);
        }
    }
}
