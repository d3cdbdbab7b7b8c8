/*
 * Ties a liability payment line to the expense category it pays.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employer expense paid.</summary>
    public interface IPayLiabilityEventExpenseLine : IPayLiabilityEventLineBase
    {
        int ExpensePayrollCategoryId { get; set; }
    }
}
