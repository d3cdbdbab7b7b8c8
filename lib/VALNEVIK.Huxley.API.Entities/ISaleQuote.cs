/*
 * A sale quote. It has the lines and currency details from IVoucher, plus a customer card, a
 * status, an amount and its effective tax. It also links to the template or activity slip
 * transaction it came from.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A sale quote.
    /// </summary>
    public interface ISaleQuote : IVoucher<ISaleQuoteLineBase>, IBusinessObject
    {
        int? CardId { get; set; }

        string EventId { get; set; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }

        int? SourceTemplateId { get; set; }

        /// <summary>
        /// Redeclared with new, so quote.Id binds here rather than to the inherited IVoucher
        /// member.
        /// </summary>
        new int Id { get; }

        SaleQuoteStatus Status { get; set; }

        int? ActivitySlipTransactionId { get; set; }

        bool IsForeignSale { get; }

        int? CategoryId { get; set; }

        /// <summary>The customer's own reference for the quote (its purchase order number).</summary>
        string ReferenceForCard { get; set; }

        /// <summary>
        /// Mirrors the method of the same signature on ISaleEvent.
        /// </summary>
        IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers);

        new bool IsNew { get; }
    }
}
