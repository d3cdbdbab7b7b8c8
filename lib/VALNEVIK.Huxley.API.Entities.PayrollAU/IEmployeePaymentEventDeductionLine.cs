namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A deduction from the pay.</summary>
    public interface IEmployeePaymentEventDeductionLine : IEmployeePaymentEventFinancialLine
    {
        int DeductionPayrollCategoryId { get; set; }
    }
}
