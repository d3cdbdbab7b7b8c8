/*
 * A tax calculator that also carries a threshold and a rate.
 */
namespace VALNEVIK.Huxley.Services.Tax.TaxCalculation
{
    public interface IProportionalTaxCalculator : ITaxCalculator
    {
        decimal Threshold { get; set; }
        decimal Rate { get; set; }
    }
}
