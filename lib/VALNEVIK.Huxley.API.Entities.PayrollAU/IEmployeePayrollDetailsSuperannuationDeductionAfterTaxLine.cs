namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An after-tax superannuation deduction line, calculated by its category.
    /// </summary>
    public interface IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }
}
