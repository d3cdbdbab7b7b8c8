namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A payroll category that posts to an account.
    /// </summary>
    public interface IPayrollCategory : IPayrollCategoryBase
    {
        int? AccountId { get; set; }
    }
}
