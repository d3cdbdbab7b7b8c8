using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A business event that moves an amount, with its tax.
    /// </summary>
    public interface IBaseTransferEvent : IBusinessEventBase, IBaseTransferEventBase
    {
        new global::System.DateTime DateOccurred { get; set; }

        new IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }

        /// <summary>The account the event posts its total to (the bank or the receivable/payable account).</summary>
        int? AccountId { get; set; }

        /// <summary>The customer or supplier of the event (none for events without one).</summary>
        int? CardId { get; set; }

        decimal? AmountForeign { get; set; }

        int? ForeignCurrencyId { get; set; }

        string ForeignCurrencyCode { get; set; }
    }
}
