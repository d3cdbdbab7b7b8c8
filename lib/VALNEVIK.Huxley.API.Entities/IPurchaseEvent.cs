using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A purchase (bill) from a supplier.</summary>
    public interface IPurchaseEvent : IBaseTransferEvent, IBaseTransferEventBase, IForeignCurrencyDetails
    {
        /// <summary>The lines in their order on the bill.</summary>
        IList<IPurchaseEventLineBase> Lines { get; }

        int? CardId { get; set; }

        int? CategoryId { get; set; }

        string Address { get; set; }

        /// <summary>The supplier's own number for the bill (their invoice number).</summary>
        string ReferenceForCard { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }

        /// <summary>A historical (opening balance) bill: one historical line, posted to its own account.</summary>
        bool IsHistorical { get; set; }

        bool IsForeignPurchase { get; }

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

        /// <summary>Open while less than the total has been paid.</summary>
        bool IsOpen { get; }

        bool IsOverpaid { get; }

        DateTime? DateClosed { get; set; }

        int? SourcePurchaseOrderId { get; set; }

        int? SourcePurchaseQuoteId { get; set; }

        bool IsDeposited { get; set; }

        bool? TaxablePaymentsReporting { get; set; }

        /// <summary>The screen settings kept with the bill (see EventPropertyKeys).</summary>
        IDictionary<string, PropertyObject> Properties { get; }

        IdentifierSequenceEventType GetIdentifierSequenceEventType();
    }
}
