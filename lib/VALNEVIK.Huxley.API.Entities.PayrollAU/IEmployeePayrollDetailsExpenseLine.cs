namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employer expense line of the standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailsExpenseLine : IEmployeePayrollDetailsLineBase
    {
        int ExpensePayrollCategoryId { get; set; }
    }
}
