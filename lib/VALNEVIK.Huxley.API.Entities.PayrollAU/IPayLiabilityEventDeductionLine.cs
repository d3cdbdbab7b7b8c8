namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A deduction paid to its payee.</summary>
    public interface IPayLiabilityEventDeductionLine : IPayLiabilityEventLineBase
    {
        int DeductionPayrollCategoryId { get; set; }
    }
}
