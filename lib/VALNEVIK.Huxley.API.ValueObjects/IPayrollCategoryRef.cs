namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference from one payroll category (or payroll details line) to another payroll category.
    /// </summary>
    public interface IPayrollCategoryRef
    {
        int PayrollCategoryId { get; set; }
    }
}
