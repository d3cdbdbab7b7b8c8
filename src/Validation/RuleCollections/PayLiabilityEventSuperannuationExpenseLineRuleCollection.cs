/*
 * Gives superannuation expense lines on a pay liability event one error-severity syntax rule. The
 * rule requires the referenced payroll category to exist and reports against the line's category
 * id property.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    /// <summary>
    /// The PayLiabilityEventSuperannuationExpenseLine RuleCollection
    /// </summary>
    public class PayLiabilityEventSuperannuationExpenseLineRuleCollection : RuleCollection<IPayLiabilityEventSuperannuationExpenseLine>
    {
        /// <summary>
        /// Superannuation Expense Payroll Category Id
        /// </summary>
        private static readonly string PROPERTY_SUPERANNUATIONEXPENSEPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventSuperannuationExpenseLine, int>(e => e.SuperannuationExpensePayrollCategoryId);

        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventSuperannuationExpenseLineRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventSuperannuationExpenseLineRuleCollection()
        {
            // The message is the same as in the plain expense line collection, so the property
            // name is what distinguishes a superannuation expense failure.
            this.Add(new BusinessRule(PayLiabilityEventSuperannuationExpenseLineValidation.ValidateSuperannuationExpensePayrollCategoryIdExists, Severity.Error, PROPERTY_SUPERANNUATIONEXPENSEPAYROLLCATEGORYID, "Expense Payroll Category foreign key must exist.", RuleType.Syntax));
        }
    }
}
