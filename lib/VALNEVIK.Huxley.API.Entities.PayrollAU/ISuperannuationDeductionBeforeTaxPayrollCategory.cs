using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation deduction before tax payroll category of the company file.
    /// </summary>
    public interface ISuperannuationDeductionBeforeTaxPayrollCategory : ISuperannuationDeductionPayrollCategory
    {
        int Id { get; }

        SuperDeductionBeforeTaxContributionBasis ContributionBasis { get; set; }
    }
}
