namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a bill payment: the amount applied to one bill or purchase order, on the payables account.
    /// </summary>
    public interface IPayBillEventLineBase : IBusinessEventLine, IAmountsLine, VALNEVIK.Huxley.API.Core.IBusinessObject
    {
        int? AccountId { get; set; }

        string Description { get; set; }

        /// <summary>The exchange gain (positive) or loss of a foreign-currency line.</summary>
        decimal? GainLossAmount { get; set; }

        int? GainLossAccountId { get; set; }
    }
}
