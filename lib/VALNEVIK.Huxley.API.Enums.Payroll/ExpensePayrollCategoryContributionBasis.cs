/*
 * Each pair of names shares one number from 0 to 3, so reading a stored value back as text may
 * give either name of its pair.
 */
namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// What an employer superannuation contribution is.
    /// </summary>
    public enum ExpensePayrollCategoryContributionBasis
    {
        Employer = 0,
        FixedAmount = 0,
        Productivity = 1,
        PercentageOfThisLineGross = 1,
        Other = 2,
        PercentageOfThisLineCalculationBasis = 2,
        StandardGuarantee = 3,
        PercentageOfWagesAndSalaryPayrollCategories = 3,
    }
}
