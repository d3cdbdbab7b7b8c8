namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a reference may point to, with its name for display.
    /// </summary>
    public interface IPayrollCategorySummary<TEnum> : IPayrollCategoryRef<TEnum>
        where TEnum : struct
    {
        string Description { get; set; }
    }
}
