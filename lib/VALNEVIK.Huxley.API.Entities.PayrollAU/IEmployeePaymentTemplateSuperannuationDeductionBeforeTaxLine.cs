namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction taken before tax (salary sacrifice).</summary>
    public interface IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }
}
