namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A deduction from the pay.</summary>
    public interface IEmployeePaymentTemplateDeductionLine : IEmployeePaymentTemplateFinancialLine
    {
        int DeductionPayrollCategoryId { get; set; }
    }
}
