namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A payroll category that posts to an account.
    /// </summary>
    public abstract class AccountPayrollCategoryBase : PayrollCategory
    {
        public int? AccountId { get; set; }
    }
}
