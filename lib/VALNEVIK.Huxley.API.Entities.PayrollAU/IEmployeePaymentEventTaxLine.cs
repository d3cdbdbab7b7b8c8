namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The tax withheld from the pay.</summary>
    public interface IEmployeePaymentEventTaxLine : IEmployeePaymentEventFinancialLine
    {
        int TaxPayrollCategoryId { get; set; }
    }
}
