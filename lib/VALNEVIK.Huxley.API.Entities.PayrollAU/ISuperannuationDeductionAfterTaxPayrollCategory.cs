using VALNEVIK.Huxley.API.Enums.Payroll;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionAfterTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionAfterTaxPayrollCategory : ISuperannuationDeductionPayrollCategory
    {
        int Id { get; }

        SuperDeductionAfterTaxContributionBasis ContributionBasis { get; set; }
    }
}
