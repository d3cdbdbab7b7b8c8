using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICurrency : IAggregateRoot
    {
        int Id { get; }

        string Code { get; set; }

        string Name { get; set; }

        string CurrencySymbol { get; set; }

        string DecimalSymbol { get; set; }

        int NumberOfDigitsAfterDecimal { get; set; }

        string DigitGroupingSymbol { get; set; }

        int NumberOfDigitsInGroup { get; set; }

        decimal ManualExchangeRate { get; set; }

        decimal RetrievedExchangeRate { get; set; }
    }
}
