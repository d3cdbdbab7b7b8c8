using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities.Events
{
    /// <summary>
    /// A refund paid out of an account to a customer, for the customer's credit (a sale with a negative balance).
    /// </summary>
    public interface IPayRefundEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<IPayRefundForSaleEventLine> Lines { get; }

        int? CardId { get; set; }

        TransactionSourceOption? RefundSource { get; set; }

        /// <summary>The refund this one reverses.</summary>
        int? ReversedPayRefundEventId { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
