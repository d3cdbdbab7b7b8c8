/*
 * Stores a currency's code, name and display format (currency symbol, decimal symbol, digits after
 * the decimal, grouping symbol and digits per group). It also keeps two exchange rates, manual and
 * retrieved, side by side; nothing here chooses between them. Clone returns the result of CloneAs
 * typed as ISAPICurrency.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Currency : EntityBase, ISAPICurrency
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string CurrencySymbol { get; set; }

        public string DecimalSymbol { get; set; }

        public int NumberOfDigitsAfterDecimal { get; set; }

        public string DigitGroupingSymbol { get; set; }

        public int NumberOfDigitsInGroup { get; set; }

        public decimal ManualExchangeRate { get; set; }

        public decimal RetrievedExchangeRate { get; set; }

        public ISAPICurrency Clone()
        {
            return CloneAs<ISAPICurrency>();
        }
    }
}
