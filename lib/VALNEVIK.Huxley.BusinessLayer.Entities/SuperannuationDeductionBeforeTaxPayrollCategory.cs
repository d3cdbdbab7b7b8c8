using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A superannuation deduction before tax payroll category of the company file.
    /// </summary>
    public class SuperannuationDeductionBeforeTaxPayrollCategory : SuperannuationPayrollCategoryBase, ISAPISuperannuationDeductionBeforeTaxPayrollCategory
    {
        public ISAPISuperannuationDeductionBeforeTaxPayrollCategory Clone()
        {
            return CloneAs<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>();
        }

        public SuperDeductionBeforeTaxContributionBasis ContributionBasis { get; set; }
    }
}
