namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer expense of the pay (posted to the expense account and the payable account).</summary>
    public interface IEmployeePaymentTemplateExpenseLine : IEmployeePaymentTemplateFinancialLine
    {
        int ExpensePayrollCategoryId { get; set; }

        int ExpenseAccountId { get; set; }
    }
}
