namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The tax line of the standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailsTaxLine : IEmployeePayrollDetailsLineBase
    {
        int TaxPayrollCategoryId { get; set; }
    }
}
