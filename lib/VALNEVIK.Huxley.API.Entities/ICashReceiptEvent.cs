using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A receipt of money into an account (receive money), or a bank deposit of the money earlier events received.
    /// </summary>
    public interface ICashReceiptEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<ICashReceiptEventLineBase> Lines { get; }

        int? CardId { get; set; }

        TransactionSourceOption? CashReceiptEventSource { get; set; }

        IPaymentDetails PaymentBankingDetails { get; set; }

        bool DateOccurredIs13Period { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
