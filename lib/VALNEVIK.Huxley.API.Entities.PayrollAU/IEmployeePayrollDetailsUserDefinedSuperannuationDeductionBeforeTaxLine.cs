namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A before-tax superannuation deduction line with an amount the user sets.
    /// </summary>
    public interface IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine : IEmployeePayrollDetailsFinancialLine
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }
}
