using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The settlement of a supplier debit (a purchase with a negative balance, PurchaseEventId) against the supplier's
    /// bills and purchase orders (the lines).
    /// </summary>
    public interface ISettlePurchaseReturnEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<ISettlePurchaseReturnEventLineBase> Lines { get; }

        /// <summary>The supplier debit the settlement applies.</summary>
        int? PurchaseEventId { get; set; }

        int? CardId { get; set; }

        /// <summary>The event the settlement's exchange rounding is worked out against (the debit).</summary>
        int? TransactionEventId { get; set; }

        /// <summary>Whether the settlement is in a foreign currency.</summary>
        bool IsForeignPayment { get; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
