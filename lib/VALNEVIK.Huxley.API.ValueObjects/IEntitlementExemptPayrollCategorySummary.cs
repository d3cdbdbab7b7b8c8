using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a entitlement category may list, with its name.
    /// </summary>
    public interface IEntitlementExemptPayrollCategorySummary : IPayrollCategorySummary<EntitlementExemptPayrollCategoryType>, IEntitlementExemptPayrollCategoryRef
    {
    }
}
