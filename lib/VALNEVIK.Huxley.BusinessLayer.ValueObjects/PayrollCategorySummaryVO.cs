using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A payroll category that a reference may point to, with its name.
    /// </summary>
    public class PayrollCategorySummaryVO<TEnum> : PayrollCategoryRefVO<TEnum>, IPayrollCategorySummary<TEnum>
        where TEnum : struct
    {
        public string Description { get; set; }
    }
}
