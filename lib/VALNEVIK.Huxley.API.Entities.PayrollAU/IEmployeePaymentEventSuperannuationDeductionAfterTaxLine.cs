namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction taken after tax.</summary>
    public interface IEmployeePaymentEventSuperannuationDeductionAfterTaxLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }
}
