namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a debit settlement: the amount of the debit applied to one bill or purchase order.</summary>
    public interface ISettlePurchaseReturnEventLineBase : IBusinessEventLine, IAmountsLine
    {
        int? AccountId { get; set; }

        string Description { get; set; }

        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }

        int? GainLossAccountId { get; set; }
    }
}
