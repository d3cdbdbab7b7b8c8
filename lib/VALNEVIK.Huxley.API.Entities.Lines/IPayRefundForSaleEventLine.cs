namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a customer refund: the amount refunded of one customer credit (sale).</summary>
    public interface IPayRefundForSaleEventLine : IBusinessEventLine, IAmountsLine
    {
        int? SaleEventId { get; set; }

        /// <summary>The receivables account the refund is debited to.</summary>
        int? AccountId { get; set; }

        int? JobId { get; set; }

        string Description { get; set; }

        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }

        int? GainLossAccountId { get; set; }
    }
}
