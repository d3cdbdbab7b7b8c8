namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An hourly wages line of the pay; hours taken as leave name the entitlement they come from.</summary>
    public interface IEmployeePaymentEventHourlyWagesLine : IEmployeePaymentEventFinancialAndHourlyLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }

        string Notes { get; set; }

        int? EntitlementPayrollCategoryId { get; set; }
    }
}
