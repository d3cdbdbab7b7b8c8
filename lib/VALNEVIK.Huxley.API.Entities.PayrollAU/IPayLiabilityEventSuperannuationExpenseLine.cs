namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer superannuation contribution paid to the fund.</summary>
    public interface IPayLiabilityEventSuperannuationExpenseLine : IPayLiabilityEventLineBase
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
    }
}
