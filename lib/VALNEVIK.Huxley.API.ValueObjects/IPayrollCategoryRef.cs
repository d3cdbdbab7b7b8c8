namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference from one payroll category (or payroll details line) to another payroll category.
    /// </summary>
    public interface IPayrollCategoryRef
    {
        int PayrollCategoryId { get; set; }

        /// <summary>
        /// The kind of payroll category referred to, as the number of the reference's own kind enum.
        /// </summary>
        int PayrollCategoryTypeEnumAsInt { get; }
    }
}
