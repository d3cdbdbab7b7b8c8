/*
 * A purchase quote: voucher lines for a card with its EventId, supplier reference, total and
 * effective tax amounts, category, source template and the identifier sequence it draws from.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase quote.
    /// </summary>
    public interface IPurchaseQuote : IVoucher<IPurchaseQuoteLineBase>, IBusinessObject
    {
        int? CardId { get; set; }

        string EventId { get; set; }

        /// <summary>The supplier's invoice number.</summary>
        string ReferenceForCard { get; set; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }

        int? SourceTemplateId { get; set; }

        /// <summary>
        /// Id and IsNew are redeclared with new, hiding the inherited members when used through
        /// IPurchaseQuote.
        /// </summary>
        new int Id { get; }

        bool IsForeignPurchase { get; }

        int? CategoryId { get; set; }

        IdentifierSequenceEventType GetIdentifierSequenceEventType();

        new bool IsNew { get; }
    }
}
