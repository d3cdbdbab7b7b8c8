namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category that state payroll tax counts as taxable.
    /// </summary>
    public enum StatePayrollTaxPayrollCategoryType
    {
        Wage = 0,
        Wages = 0,
        Deduction,
        SuperannuationDeductionBeforeTax,
        SuperannuationDeductionAfterTax,
        SuperannuationExpense,
    }
}
