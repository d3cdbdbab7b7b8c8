namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a supplier refund: the amount refunded of one supplier debit (purchase).</summary>
    public interface IReceiveRefundForPurchaseEventLine : IBusinessEventLine, IAmountsLine
    {
        int PurchaseEventId { get; set; }

        /// <summary>The payables account the refund is credited to.</summary>
        int? AccountId { get; set; }

        int? JobId { get; set; }

        string Description { get; set; }

        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }

        int? GainLossAccountId { get; set; }
    }
}
