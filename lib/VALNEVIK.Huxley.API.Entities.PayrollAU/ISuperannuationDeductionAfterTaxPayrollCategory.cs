using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation deduction after tax payroll category of the company file.
    /// </summary>
    public interface ISuperannuationDeductionAfterTaxPayrollCategory : ISuperannuationDeductionPayrollCategory
    {
        int Id { get; }

        SuperDeductionAfterTaxContributionBasis ContributionBasis { get; set; }
    }
}
