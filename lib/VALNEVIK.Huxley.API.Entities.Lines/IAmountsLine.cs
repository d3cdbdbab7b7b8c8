using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line with an amount in the local currency and, on a foreign-currency transaction, in the foreign one.
    /// </summary>
    public interface IAmountsLine
    {
        IMutableAmount Amount { get; }

        decimal? AmountForeign { get; set; }
    }
}
