namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An after-tax superannuation deduction line with an amount the user sets.
    /// </summary>
    public interface IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine : IEmployeePayrollDetailsFinancialLine
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }
}
