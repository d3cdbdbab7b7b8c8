namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A before-tax superannuation deduction line, calculated by its category.
    /// </summary>
    public interface IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }
}
