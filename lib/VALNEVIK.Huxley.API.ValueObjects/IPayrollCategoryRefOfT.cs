namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category reference that also says what kind of payroll category it points to.
    /// </summary>
    public interface IPayrollCategoryRef<TEnum> : IPayrollCategoryRef
        where TEnum : struct
    {
        TEnum PayrollCategoryTypeEnum { get; set; }
    }
}
