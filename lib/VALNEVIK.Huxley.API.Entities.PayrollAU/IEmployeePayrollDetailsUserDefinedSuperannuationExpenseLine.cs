namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employer superannuation line with an amount the user sets.
    /// </summary>
    public interface IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine : IEmployeePayrollDetailsFinancialLine
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
    }
}
