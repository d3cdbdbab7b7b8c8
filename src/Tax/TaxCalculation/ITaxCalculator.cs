/*
 * Declares tax calculation in both directions: tax added to an exclusive amount, and the tax and
 * net parts of an inclusive amount.
 */
namespace VALNEVIK.Huxley.Services.Tax.TaxCalculation
{
    public interface ITaxCalculator
    {
        decimal CalculateTax(decimal taxExclusiveAmount);
        decimal GetTaxAmount(decimal taxInclusiveAmount);
        decimal GetTaxExclusiveAmount(decimal taxInclusiveAmount);
    }
}
