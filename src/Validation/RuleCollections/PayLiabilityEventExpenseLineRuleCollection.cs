/*
 * Gives pay liability expense lines one error-severity syntax rule requiring their expense payroll
 * category id to exist. The rule reports under a property name derived from a lambda over the line
 * interface.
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
    /// The PayLiabilityEventExpenseLine RuleCollection
    /// </summary>
    public class PayLiabilityEventExpenseLineRuleCollection : RuleCollection<IPayLiabilityEventExpenseLine>
    {
        /// <summary>
        /// Expense Payroll Category Id
        /// </summary>
        private static readonly string PROPERTY_EXPENSEPAYROLLCATEGORYID = ObjectDescriber.GetName<IPayLiabilityEventExpenseLine, int>(e => e.ExpensePayrollCategoryId);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PayLiabilityEventExpenseLineRuleCollection" /> class.
        /// </summary>
        public PayLiabilityEventExpenseLineRuleCollection()
        {
            // This is the single rule in the collection. A rejected line yields one Error result
            // under ExpensePayrollCategoryId, with a message describing the id as a foreign key.
            this.Add(new BusinessRule(PayLiabilityEventExpenseLineValidation.ValidateExpensePayrollCategoryIdExists, Severity.Error, PROPERTY_EXPENSEPAYROLLCATEGORYID, "Expense Payroll Category foreign key must exist.", RuleType.Syntax));
        }
    }
}
