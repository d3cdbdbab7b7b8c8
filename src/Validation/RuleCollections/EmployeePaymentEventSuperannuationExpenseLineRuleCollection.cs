namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;

    /// <summary>
    /// Rule collection for <see cref="IEmployeePaymentEventSuperannuationExpenseLine"/>.
    /// </summary>
    public class EmployeePaymentEventSuperannuationExpenseLineRuleCollection : RuleCollection<IEmployeePaymentEventSuperannuationExpenseLine>
    {
    }
}
