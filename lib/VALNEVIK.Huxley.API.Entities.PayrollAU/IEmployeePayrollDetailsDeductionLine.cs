namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A deduction line of the standard pay, calculated by its category.
    /// </summary>
    public interface IEmployeePayrollDetailsDeductionLine : IEmployeePayrollDetailsLineBase
    {
        int DeductionPayrollCategoryId { get; set; }
    }
}
