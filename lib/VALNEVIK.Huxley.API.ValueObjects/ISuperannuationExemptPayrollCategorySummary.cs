using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a superannuation category may list, with its name.
    /// </summary>
    public interface ISuperannuationExemptPayrollCategorySummary : IPayrollCategorySummary<SuperExemptPayrollCategoryType>, ISuperannuationExemptPayrollCategoryRef
    {
    }
}
