namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A deduction line of the standard pay with an amount the user sets.
    /// </summary>
    public interface IEmployeePayrollDetailsUserDefinedDeductionLine : IEmployeePayrollDetailsFinancialLine
    {
        int DeductionPayrollCategoryId { get; set; }
    }
}
