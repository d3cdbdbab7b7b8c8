namespace VALNEVIK.Huxley.Services.Tax
{
    using System.Linq;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Miscellaneous;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Utilities;

    /// <summary>
    /// A class containing extension methods which can be applied to an <see cref="ISAPITaxTransactionComponent" />
    /// object.
    /// </summary>
    public static class TaxTransactionComponentExtensions
    {
        /// <summary>
        /// Calculates the local amounts from the supplied foreign amounts.
        /// </summary>
        /// <param name="taxTransactionComponent">The received <see cref="ISAPITaxTransactionComponent" />.</param>
        /// <param name="foreignCurrencyDetails">The received <see cref="IForeignCurrencyDetails" />.</param>
        public static void SetLocalValuesFromForeign(
            this ISAPITaxTransactionComponent taxTransactionComponent,
            IForeignCurrencyDetails foreignCurrencyDetails)
        {
            // Leaves local values untouched when no foreign currency is set, so domestic lines
            // keep their amounts.
            if (foreignCurrencyDetails == null ||
                !foreignCurrencyDetails.ForeignCurrencyId.HasValue)
            {
                return;
            }

            // Local = foreign / rate; a missing rate counts as 1. For example 110.00 at rate 1.1
            // gives 100.00. Each amount is rounded on its own, so rounded parts need not add up
            // exactly.
            taxTransactionComponent.Amount.Value =
                (taxTransactionComponent.AmountForeign / foreignCurrencyDetails.CurrencyExchangeRate.GetValueOrDefault(1)).RoundLocalCurrency();
            taxTransactionComponent.CalculatedTaxAmount.Value =
                (taxTransactionComponent.CalculatedTaxAmountForeign / foreignCurrencyDetails.CurrencyExchangeRate.GetValueOrDefault(1)).RoundLocalCurrency();
            taxTransactionComponent.TaxBasisAmount.Value =
                (taxTransactionComponent.TaxBasisAmountForeign / foreignCurrencyDetails.CurrencyExchangeRate.GetValueOrDefault(1)).RoundLocalCurrency();
        }
    }
}
