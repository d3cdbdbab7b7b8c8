using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities
{
    /// <summary>
    /// Keeps the local-currency amounts of a foreign-currency transaction's lines adding up to its total: each
    /// line's local amount is its foreign amount at the exchange rate, rounded to cents, and the cent that the
    /// rounding loses or gains goes on the largest line.
    /// </summary>
    public static class DistributeRemainderHelper
    {
        public static void DistributeRemainders<T>(IEnumerable<T> lines, object transaction)
        {
            var currency = transaction as IForeignCurrencyDetails;
            if (currency == null || !currency.ForeignCurrencyId.HasValue || !currency.CurrencyExchangeRate.HasValue || currency.CurrencyExchangeRate.Value == 0)
            {
                return;
            }
            var rate = currency.CurrencyExchangeRate.Value;
            var amountLines = lines.OfType<IAmountsLine>().Where(l => l.AmountForeign.HasValue).ToList();
            if (amountLines.Count == 0)
            {
                return;
            }
            foreach (var line in amountLines)
            {
                line.Amount.Value = RoundingUtility.Round(line.AmountForeign.Value / rate, 2);
            }
            var total = RoundingUtility.Round(amountLines.Sum(l => l.AmountForeign.Value) / rate, 2);
            var remainder = total - amountLines.Sum(l => l.Amount.Value);
            if (remainder != 0)
            {
                var largest = amountLines.OrderByDescending(l => Math.Abs(l.Amount.Value)).First();
                largest.Amount.Value += remainder;
            }
        }
    }
}
