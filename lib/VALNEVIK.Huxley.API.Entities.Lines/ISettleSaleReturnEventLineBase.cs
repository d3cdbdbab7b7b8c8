namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a customer credit's settlement: the amount applied to one sale or sale order.</summary>
    public interface ISettleSaleReturnEventLineBase : IBusinessEventLine, IAmountsLine
    {
        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }
    }
}
