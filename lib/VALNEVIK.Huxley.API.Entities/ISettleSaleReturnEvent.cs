using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The settlement of a customer credit (a sale with a negative balance, SaleEventId) against the customer's
    /// invoices and sale orders (the lines).
    /// </summary>
    public interface ISettleSaleReturnEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<ISettleSaleReturnEventLineBase> Lines { get; }

        /// <summary>The customer credit the settlement applies.</summary>
        int? SaleEventId { get; set; }

        int? CardId { get; set; }

        /// <summary>The event the settlement's exchange rounding is worked out against (the credit).</summary>
        int? TransactionEventId { get; set; }

        /// <summary>Whether the settlement is in a foreign currency.</summary>
        bool IsForeignPayment { get; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
