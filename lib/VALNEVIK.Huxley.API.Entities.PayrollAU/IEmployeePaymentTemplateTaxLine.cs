namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The tax withheld from the pay.</summary>
    public interface IEmployeePaymentTemplateTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int TaxPayrollCategoryId { get; set; }
    }
}
