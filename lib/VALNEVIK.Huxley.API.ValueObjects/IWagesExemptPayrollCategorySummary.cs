using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a wages category may list, with its name.
    /// </summary>
    public interface IWagesExemptPayrollCategorySummary : IPayrollCategorySummary<WagesExemptPayrollCategoryType>, IWagesExemptPayrollCategoryRef
    {
    }
}
