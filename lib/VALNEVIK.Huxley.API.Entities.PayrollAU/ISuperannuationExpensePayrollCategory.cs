using VALNEVIK.Huxley.API.Enums.Payroll;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategory : ISuperannuationPayrollCategory
    {
        int Id { get; }

        ExpensePayrollCategoryContributionBasis ContributionBasis { get; set; }

        int? ExpenseAccountId { get; set; }
    }
}
