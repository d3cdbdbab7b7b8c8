namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation category that the employee pays, before or after tax.
    /// </summary>
    public interface ISuperannuationDeductionPayrollCategory : ISuperannuationPayrollCategory
    {
    }
}
