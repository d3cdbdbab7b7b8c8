namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// The kind of payroll category a superannuation category is calculated from.
    /// </summary>
    public enum SuperCalculationBasisPayrollCategoryType
    {
        PayrollCategory = 0,
        SuperDeductionAfterTax,
    }
}
