namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The hours an employee accrues of an entitlement.</summary>
    public interface IEmployeePaymentEventEntitlementLine : IEmployeePaymentEventHourlyLine
    {
        int EntitlementPayrollCategoryId { get; set; }
    }
}
