/*
 * Requires a description on a nameable payment summary field: one error-level rule, reported
 * against Description, delegates the check to
 * NameablePaymentSummaryFieldValidation.ValidateDescriptionExists.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Declared internal, so the class is visible only inside its own assembly, unlike the public
    /// collections beside it.
    /// </summary>
    internal class NameablePaymentSummaryFieldRuleCollection : RuleCollection<INameablePaymentSummaryField>
    {
        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<INameablePaymentSummaryField, string>(b => b.Description);
        
        public NameablePaymentSummaryFieldRuleCollection()
        {
            Add(
                new BusinessRule(NameablePaymentSummaryFieldValidation.ValidateDescriptionExists,
                                 Severity.Error,
                                 PROPERTY_DESCRIPTION,
                                 "A description must be entered to appear on the payment summary.",
                                 RuleType.None));
        }
    }
}
