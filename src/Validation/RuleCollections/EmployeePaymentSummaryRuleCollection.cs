/*
 * Adds one error-severity syntax rule to the payment summary collection, reported against the name
 * of its Lines property and asking for a description to appear on the summary.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Rule collection for <see cref="IEmployeePaymentSummary"/>.
    /// </summary>
    public class EmployeePaymentSummaryRuleCollection : RuleCollection<IEmployeePaymentSummary>
    {
        /// <summary>
        /// Computed once per type from a property-access lambda, so renaming Lines breaks this line
        /// at compile time instead of leaving a stale string.
        /// </summary>
        private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IEmployeePaymentSummary, IList<IReportableEmployeePaymentSummaryField>>(b => b.Lines);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePaymentSummaryRuleCollection" /> class.
        /// </summary>
        public EmployeePaymentSummaryRuleCollection()
        {
            // The rule reports against the whole Lines list, so the property name alone does not
            // say which line lacks a description.
            this.Add(new BusinessRule(
                EmployeePaymentSummaryValidation.ValidateNameableLinesDescriptionExists,
                Severity.Error,
                PROPERTY_LINES,
                "A description must be entered to appear on the payment summary.",
                RuleType.Syntax));
        }
    }
}
