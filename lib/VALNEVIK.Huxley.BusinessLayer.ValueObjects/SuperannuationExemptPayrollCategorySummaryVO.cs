using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category that a superannuation category may list, with its name.
    /// </summary>
    public class SuperannuationExemptPayrollCategorySummaryVO : PayrollCategorySummaryVO<SuperExemptPayrollCategoryType>, ISuperannuationExemptPayrollCategorySummary
    {
    }
}
