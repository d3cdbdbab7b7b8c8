namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction taken after tax.</summary>
    public interface IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }
}
