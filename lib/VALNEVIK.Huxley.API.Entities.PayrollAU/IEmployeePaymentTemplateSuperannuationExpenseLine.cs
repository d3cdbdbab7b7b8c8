/*
 * Describes an employer superannuation contribution line on a pay template; unlike the general
 * expense line, its expense account id is nullable.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer superannuation contribution.</summary>
    public interface IEmployeePaymentTemplateSuperannuationExpenseLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }

        int? ExpenseAccountId { get; set; }
    }
}
