using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase order.
    /// </summary>
    public interface IPurchaseOrder : IOrderVoucher<IPurchaseOrderLineBase>
    {
        string Memo { get; set; }

        /// <summary>The supplier's invoice number.</summary>
        string ReferenceForCard { get; set; }

        int? CategoryId { get; set; }

        bool? TaxablePaymentsReporting { get; set; }

        int? SourceTemplateId { get; set; }

        bool IsForeignPurchase { get; }

        /// <summary>The code of the order's foreign currency (none for the local currency).</summary>
        string ForeignCurrencyCode { get; set; }

        PurchaseOrderStatus Status { get; set; }

        /// <summary>The receipt of items that left the order back-ordered, if any.</summary>
        int? BackOrderedEventId { get; set; }

        /// <summary>Whether saving the order is not part of receiving items (none when not said).</summary>
        bool? NotInvolveReceiveItem { get; set; }

        IdentifierSequenceEventType GetIdentifierSequenceEventType();

        /// <summary>Settings carried with the order while it is worked on (not saved).</summary>
        IDictionary<string, PropertyObject> Properties { get; }
    }
}
