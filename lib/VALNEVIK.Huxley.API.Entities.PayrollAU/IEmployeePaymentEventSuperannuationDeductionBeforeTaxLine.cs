namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction taken before tax (salary sacrifice).</summary>
    public interface IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }
}
