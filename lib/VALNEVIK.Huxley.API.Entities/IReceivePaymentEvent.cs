using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives payment of customer invoices (and deposits on sale orders).
    /// </summary>
    public interface IReceivePaymentEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<IReceivePaymentEventLineBase> Lines { get; }

        bool HasLines { get; }

        int? CardId { get; set; }

        TransactionSourceOption? PaymentSource { get; set; }

        IPaymentDetails PaymentBankingDetails { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
