namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A superannuation deduction after tax paid to the fund.</summary>
    public interface IPayLiabilityEventSuperannuationDeductionAfterTaxLine : IPayLiabilityEventLineBase
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }
}
