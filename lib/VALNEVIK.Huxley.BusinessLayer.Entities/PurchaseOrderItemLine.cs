using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item line of a PurchaseOrder: a number of units at a unit price.
    /// </summary>
    public class PurchaseOrderItemLine : PurchaseOrderFinancialLine, IPurchaseOrderItemLine, IItemLine
    {
        /// <summary>The number of units ordered, as stored.</summary>
        public decimal? UnitCount { get; set; }

        decimal IPurchaseOrderItemLine.UnitCount
        {
            get { return UnitCount ?? 0m; }
            set { UnitCount = value; }
        }

        decimal IItemLine.UnitCount
        {
            get { return UnitCount ?? 0m; }
            set { UnitCount = value; }
        }

        /// <summary>The receipt lines that received the line's items.</summary>
        [ForeignKey(nameof(Entities.ReceiveItemEventLine.PurchaseOrderItemLineId))]
        public List<ReceiveItemEventLine> ReceiveItemEventLine { get; set; } = new List<ReceiveItemEventLine>();

        /// <summary>
        /// The unit price (tax exclusive), as stored.
        /// </summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountInclusive { get; set; }

        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal PercentDiscount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        /// <summary>The order the line is on.</summary>
        [NotMapped]
        public int ParentPurchaseOrderId => PurchaseOrderId;
    }
}
