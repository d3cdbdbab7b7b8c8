namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The hours an employee accrues of an entitlement.</summary>
    public interface IEmployeePaymentTemplateEntitlementLine : IEmployeePaymentTemplateHourlyLine
    {
        int EntitlementPayrollCategoryId { get; set; }
    }
}
