namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An entitlement line of the standard pay with hours the user sets.
    /// </summary>
    public interface IEmployeePayrollDetailsUserDefinedEntitlementLine : IEmployeePayrollDetailsFinancialLine
    {
        int EntitlementPayrollCategoryId { get; set; }

        decimal Hours { get; set; }
    }
}
