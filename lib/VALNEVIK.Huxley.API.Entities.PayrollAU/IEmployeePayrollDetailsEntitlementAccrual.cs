namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// What an employee has accrued of an entitlement in a payroll year, carried over or entered.
    /// </summary>
    public interface IEmployeePayrollDetailsEntitlementAccrual
    {
        int EntitlementPayrollCategoryId { get; set; }

        int PayrollYear { get; set; }
    }
}
