using VALNEVIK.Huxley.API.Enums.Payroll;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationDeductionBeforeTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionBeforeTaxPayrollCategory : ISuperannuationDeductionPayrollCategory
    {
        int Id { get; }

        SuperDeductionBeforeTaxContributionBasis ContributionBasis { get; set; }
    }
}
