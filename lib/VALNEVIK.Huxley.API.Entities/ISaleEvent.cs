using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A sale (invoice) to a customer.</summary>
    public interface ISaleEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        /// <summary>
        /// The sale's unique id, the one the online services know it by.
        /// </summary>
        global::System.Guid? UID { get; set; }

        /// <summary>The lines in their order on the sale.</summary>
        IList<ISaleEventLineBase> Lines { get; }

        /// <summary>The instalments the customer pays the sale in (none: the whole sale is due by the terms).</summary>
        IList<IInvoicePaymentSchedule> PaymentSchedules { get; }

        int? CardId { get; set; }

        int? CategoryId { get; set; }

        string Address { get; set; }

        /// <summary>The customer's own reference for the sale (their purchase order number).</summary>
        string ReferenceForCard { get; set; }

        string Description { get; set; }

        string Comment { get; set; }

        int? SalesPersonId { get; set; }

        int? ReferralSourceId { get; set; }

        int? ShippingMethodId { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }

        /// <summary>A historical (opening balance) sale: one historical line, posted to its own account.</summary>
        bool IsHistorical { get; set; }

        bool IsForeignSale { get; }

        VoucherOrigin Origin { get; set; }

        /// <summary>The total of the lines with their tax.</summary>
        IMutableAmount InclusiveAmount { get; }

        decimal InclusiveAmountForeign { get; }

        decimal EffectiveTaxAmountForeign { get; }

        /// <summary>The amount of the freight lines.</summary>
        decimal FreightAmount { get; }

        IMutableAmount PaidToDate { get; }

        decimal PaidToDateForeign { get; set; }

        IMutableAmount AllocatedAmount { get; }

        /// <summary>Open while less than the total has been received.</summary>
        bool IsOpen { get; }

        bool IsOverpaid { get; }

        DateTime? DateClosed { get; set; }

        int? SourceSaleOrderId { get; set; }

        int? SourceSaleQuoteId { get; set; }

        int? ActivitySlipTransactionId { get; set; }

        int? ActivityTransactionId { get; set; }

        /// <summary>How the customer may pay online (null: the default, a payment token).</summary>
        int? OnlinePaymentMethod { get; set; }

        bool? CanApplySurcharge { get; set; }

        bool? CanApplyBPay { get; set; }

        /// <summary>How the sale is to be sent (DeliveryIntention flags).</summary>
        int DeliveryIntention { get; set; }

        DocumentAction? DocumentActionPerformed { get; set; }

        bool IsDeposited { get; set; }

        /// <summary>The screen settings kept with the sale (see EventPropertyKeys).</summary>
        IDictionary<string, PropertyObject> Properties { get; }

        IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers);
    }
}
