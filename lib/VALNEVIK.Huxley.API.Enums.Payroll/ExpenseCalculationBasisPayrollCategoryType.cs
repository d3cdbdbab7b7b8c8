namespace VALNEVIK.Huxley.API.Enums.Payroll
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
