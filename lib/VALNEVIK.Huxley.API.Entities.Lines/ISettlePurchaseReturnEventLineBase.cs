namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a supplier debit's settlement: the amount applied to one bill or purchase order.</summary>
    public interface ISettlePurchaseReturnEventLineBase : IBusinessEventLine, IAmountsLine
    {
        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }
    }
}
