/*
 * Describes an employer superannuation contribution line on a pay event; unlike the general
 * expense line, its expense account id is nullable.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer superannuation contribution.</summary>
    public interface IEmployeePaymentEventSuperannuationExpenseLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }

        int? ExpenseAccountId { get; set; }
    }
}
