using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>How the amounts of a currency are shown: its code, name and symbol, and its decimal and digit grouping.</summary>
    public interface ICurrencyFormat : IDomainObject
    {
        string Code { get; set; }

        string Name { get; set; }

        string CurrencySymbol { get; set; }

        string DecimalSymbol { get; set; }

        int NumberOfDigitsAfterDecimal { get; set; }

        string DigitGroupingSymbol { get; set; }

        int NumberOfDigitsInGroup { get; set; }
    }
}
