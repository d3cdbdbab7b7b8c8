using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category that a wages category may list, with its name.
    /// </summary>
    public class WagesExemptPayrollCategorySummaryVO : PayrollCategorySummaryVO<WagesExemptPayrollCategoryType>, IWagesExemptPayrollCategorySummary
    {
    }
}
