namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An entitlement line of the standard pay, calculated by its category.
    /// </summary>
    public interface IEmployeePayrollDetailsEntitlementLine : IEmployeePayrollDetailsLineBase
    {
        int EntitlementPayrollCategoryId { get; set; }
    }
}
