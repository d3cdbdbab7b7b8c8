namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a customer payment: the amount applied to one sale or sale order, on the receivables account.
    /// </summary>
    public interface IReceivePaymentEventLineBase : IBusinessEventLine, IAmountsLine, VALNEVIK.Huxley.API.Core.IBusinessObject
    {
        int? AccountId { get; set; }

        string Description { get; set; }

        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }

        int? GainLossAccountId { get; set; }
    }
}
