using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A sale order.
    /// </summary>
    public interface ISaleOrder : IOrderVoucher<ISaleOrderLineBase>
    {
        int? SourceTemplateId { get; set; }

        int? ActivitySlipTransactionId { get; set; }

        bool IsForeignSale { get; }

        int? CategoryId { get; set; }

        /// <summary>The customer's own reference for the order (its purchase order number).</summary>
        string ReferenceForCard { get; set; }

        int? OriginatingQuoteId { get; set; }

        int? BackOrderedEventId { get; set; }

        SaleOrderStatus Status { get; set; }
    }
}
