using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a deduction category may list, with its name.
    /// </summary>
    public interface IDeductionExemptPayrollCategorySummary : IPayrollCategorySummary<DeductionExemptPayrollCategoryType>, IDeductionExemptPayrollCategoryRef
    {
    }
}
