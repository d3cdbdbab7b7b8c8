namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The payroll category a pay line is of, whatever the line's kind.</summary>
    public interface IEmployeePaymentEventLineFacet
    {
        PayrollCategoryType FacetPayrollCategoryType { get; }

        int FacetPayrollCategoryId { get; }
    }
}
