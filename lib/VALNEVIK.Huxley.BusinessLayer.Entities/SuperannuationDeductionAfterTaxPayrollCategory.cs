using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A superannuation deduction after tax payroll category of the company file.
    /// </summary>
    public class SuperannuationDeductionAfterTaxPayrollCategory : SuperannuationPayrollCategoryBase, ISAPISuperannuationDeductionAfterTaxPayrollCategory
    {
        public ISAPISuperannuationDeductionAfterTaxPayrollCategory Clone()
        {
            return CloneAs<ISAPISuperannuationDeductionAfterTaxPayrollCategory>();
        }

        public SuperDeductionAfterTaxContributionBasis ContributionBasis { get; set; }
    }
}
