using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A refund received from a supplier into an account, for the supplier's debits (purchases with a negative balance).</summary>
    public interface IReceiveRefundEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<IReceiveRefundForPurchaseEventLine> Lines { get; }

        int? CardId { get; set; }

        VALNEVIK.Huxley.API.ValueObjects.IPaymentDetails PaymentBankingDetails { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
