namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The kinds of payroll category that a superannuation category's calculation basis or limit names, numbered
    /// as the superannuation references number them: their PayrollCategory kind is a wages group (Gross Wages),
    /// SuperDeductionAfterTax an after-tax superannuation deduction.
    /// </summary>
    public enum PayrollCategoryTypeIdEnum
    {
        WagesGroupId = 0,
        SuperannuationDeductionAfterTaxesId = 1,
        WagesId = 2,
        DeductionId = 3,
        SuperannuationDeductionBeforeTaxesId = 4,
    }
}
