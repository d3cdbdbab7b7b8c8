using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A payment of money out of an account.
    /// </summary>
    public interface ICashPaymentEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<ICashPaymentEventLineBase> Lines { get; }

        IMutableAmount AllocatedAmount { get; }

        int? CardId { get; set; }

        DocumentAction DocumentActionIntended { get; set; }

        bool ChequeAlreadyPrinted { get; set; }

        bool? IsElectronicallyProcessed { get; set; }

        int? ReversedCashPaymentEventId { get; set; }

        bool DateOccurredIs13Period { get; set; }

        TransactionSourceOption? CashPaymentEventSource { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }

        /// <summary>The statement text of an electronic payment (the lodgement reference).</summary>
        string Text01 { get; set; }

        string Text02 { get; set; }

        string Text03 { get; set; }

        /// <summary>Whether the payment is reported as a taxable payment (to a supplier).</summary>
        bool? TaxablePaymentsReporting { get; set; }
    }
}
