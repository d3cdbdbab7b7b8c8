/*
 * Numbers the payroll category kinds; some names share a value, so Wage, Wages and WageLine are
 * one kind, as is each pair of superannuation deduction names.
 */
namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The kinds of payroll category.
    /// </summary>
    public enum PayrollCategoryType
    {
        /// <summary>
        /// Because 0 has three names, turning the value back into a name may give any of them, so
        /// compare values, not names.
        /// </summary>
        Wage = 0,
        Wages = 0,
        WageLine = 0,
        WagesGroup = 1,
        HourlyGroup = 2,
        Deduction = 3,
        Entitlement = 4,
        Expense = 5,
        Tax = 6,
        SuperannuationExpense = 7,
        SuperannuationDeductionBeforeTax = 8,
        SuperannuationBeforeTaxDeduction = 8,
        SuperannuationDeductionAfterTax = 9,
        SuperannuationAfterTaxDeduction = 9,
    }
}
