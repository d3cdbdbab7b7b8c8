using VALNEVIK.Huxley.API.Enums;
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category an employer expense is calculated from.
    /// </summary>
    public enum ExpenseCalculationBasisPayrollCategoryType
    {
        Wage = 0,
        WagesGroup,
        Deduction,
        SuperannuationDeductionBeforeTax,
        SuperannuationDeductionAfterTax,
    }
}
