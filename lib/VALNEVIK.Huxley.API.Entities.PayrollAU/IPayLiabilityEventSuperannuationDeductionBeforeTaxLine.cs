namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction before tax paid to the fund.</summary>
    public interface IPayLiabilityEventSuperannuationDeductionBeforeTaxLine : IPayLiabilityEventLineBase
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }
}
