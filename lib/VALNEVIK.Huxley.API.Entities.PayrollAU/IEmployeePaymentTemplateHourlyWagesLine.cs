namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An hourly wages line of the pay; hours taken as leave name the entitlement they come from.</summary>
    public interface IEmployeePaymentTemplateHourlyWagesLine : IEmployeePaymentTemplateFinancialAndHourlyLine
    {
        int WagesPayrollCategoryId { get; set; }

        int? EntitlementPayrollCategoryId { get; set; }
    }
}
