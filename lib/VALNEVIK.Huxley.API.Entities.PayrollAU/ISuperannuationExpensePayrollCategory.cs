using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation expense payroll category of the company file.
    /// </summary>
    public interface ISuperannuationExpensePayrollCategory : ISuperannuationPayrollCategory
    {
        int Id { get; }

        ExpensePayrollCategoryContributionBasis ContributionBasis { get; set; }

        int? ExpenseAccountId { get; set; }
    }
}
