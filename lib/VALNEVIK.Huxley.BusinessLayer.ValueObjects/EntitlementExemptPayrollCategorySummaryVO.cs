using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category that a entitlement category may list, with its name.
    /// </summary>
    public class EntitlementExemptPayrollCategorySummaryVO : PayrollCategorySummaryVO<EntitlementExemptPayrollCategoryType>, IEntitlementExemptPayrollCategorySummary
    {
    }
}
