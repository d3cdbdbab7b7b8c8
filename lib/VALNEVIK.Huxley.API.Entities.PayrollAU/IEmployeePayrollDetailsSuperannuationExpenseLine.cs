namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employer superannuation line of the standard pay, calculated by its category.
    /// </summary>
    public interface IEmployeePayrollDetailsSuperannuationExpenseLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
    }
}
