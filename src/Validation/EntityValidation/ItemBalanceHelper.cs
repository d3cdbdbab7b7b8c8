using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Shared arithmetic for checking item line totals against unit price, count and percent
    /// discount.
    /// </summary>
    internal static class ItemBalanceHelper
    {
        /// <summary>
        /// Validate amount with Unit Price given
        /// Also if the unitAmountInclusive is not null, Validate amount with UnitAmountIncluse + Tax
        /// </summary>
        internal static bool IsAmountInBalance(decimal amount, decimal unitCount, decimal unitPrice, decimal percentageDiscount, decimal? unitAmountInclusive, ITaxTransaction taxTransaction)
        {
            if (IsAmountInBalance(amount, unitCount, unitPrice, percentageDiscount))
            {
                return true;
            }
            //Validation for quotes import with unit amount inclusive and without item
            //with quote import, we are calculating  unit amount inclusive + tax amount, so for validation we need to revert this for validation
            if (unitAmountInclusive.HasValue)
            {
                // The tax amount is added back to the line total before comparing against the
                // tax-inclusive unit amount; EffectiveTaxAmount must have a value whenever a tax
                // transaction is present.
                if (IsAmountInBalance(amount + (taxTransaction != null ? taxTransaction.EffectiveTaxAmount.Value : decimal.Zero), unitCount, unitAmountInclusive.Value, percentageDiscount))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsAmountInBalance(decimal lineTotal, decimal unitCount, decimal unitPrice, decimal percentageDiscount)
        {
            // Zero units always balance, whatever the line total.
            if (unitCount == decimal.Zero)
            {
                //any value since due item don't have an amount
                return true;
            }

            // E.g. 3 units at 9.99 with 10% discount: 3 * 9.99 * 0.9 = 26.973, rounded to 26.97.
            var percentageBalance = (100 - percentageDiscount) / 100;
            var amountLineDue = decimal.Round(unitCount * unitPrice * percentageBalance, 2, System.MidpointRounding.AwayFromZero);
            if (amountLineDue == lineTotal)
            {
                return true;
            }
            //Validation for quotes import with percent discount and without item
            if (percentageDiscount != decimal.Zero && System.Math.Abs(amountLineDue - lineTotal) == 0.01M)
            {
                return true;
            }
            return false;
        }
    }
}
