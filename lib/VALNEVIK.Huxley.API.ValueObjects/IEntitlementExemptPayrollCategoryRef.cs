using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that EntitlementExemptPayrollCategoryType names.
    /// </summary>
    public interface IEntitlementExemptPayrollCategoryRef : IPayrollCategoryRef<EntitlementExemptPayrollCategoryType>
    {
    }
}
