namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer expense of the pay (posted to the expense account and the payable account).</summary>
    public interface IEmployeePaymentEventExpenseLine : IEmployeePaymentEventFinancialLine
    {
        int ExpensePayrollCategoryId { get; set; }

        int ExpenseAccountId { get; set; }
    }
}
