using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A receipt of the items of a purchase order: its lines (read with it) bring units into stock at their cost; the
    /// total is posted to the items-received-not-invoiced account (AccountId).
    /// </summary>
    public class ReceiveItemEvent : BusinessEvent, ISAPIReceiveItemEvent, IInventoryBasedEvent
    {
        private LineCollection<IReceiveItemEventLine, ReceiveItemEventLine> _lines;

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public int? SourcePurchaseOrderId { get; set; }

        /// <summary>The order received, when it is saved with the receipt (a new order has no id yet).</summary>
        [ForeignKey(nameof(SourcePurchaseOrderId))]
        public PurchaseOrder PurchaseOrder { get; set; }

        public int? ReversedReceiveItemEventId { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        /// <summary>The total of the lines, stored with the receipt.</summary>
        [Column("Amount")]
        public decimal AmountTotal
        {
            get => ReceiveItemEventLines.Sum(l => l.AmountValue);
            set { }
        }

        [IncludeWithParent]
        [InverseProperty(nameof(ReceiveItemEventLine.ReceiveItemEvent))]
        public List<ReceiveItemEventLine> ReceiveItemEventLines { get; set; } = new List<ReceiveItemEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the receipt.</summary>
        [NotMapped]
        public IList<IReceiveItemEventLine> Lines => _lines ?? (_lines = new LineCollection<IReceiveItemEventLine, ReceiveItemEventLine>(ReceiveItemEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountTotal, v => throw new InvalidOperationException("The amount of a receipt of items is the total of its lines"));

        /// <summary>A receipt carries no tax: the bill that follows it does.</summary>
        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => 0m, v => throw new InvalidOperationException("A receipt of items carries no tax"));

        [NotMapped]
        public decimal? AmountForeign
        {
            get => ForeignCurrencyId.HasValue ? ReceiveItemEventLines.Sum(l => l.AmountForeign ?? 0m) : (decimal?)null;
            set => throw new InvalidOperationException("The foreign amount of a receipt of items is the total of its lines");
        }

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => ReceiveItemEventLines.OrderBy(l => l.LineNumber).ToList();

        /// <summary>The reversal takes the units and their amounts back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            ReceiveItemEventLines = ReceiveItemEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(true)).ToList();
            _lines = null;
        }

        public override EntityBase Duplicate()
        {
            var copy = (ReceiveItemEvent)base.Duplicate();
            copy._lines = null;
            copy.PurchaseOrder = null;
            copy.AllocatedAmountValue = 0m;
            copy.ReceiveItemEventLines = ReceiveItemEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(false)).ToList();
            return copy;
        }

        public ISAPIReceiveItemEvent Clone()
        {
            var copy = (ReceiveItemEvent)MemberwiseClone();
            copy._lines = null;
            copy.ReceiveItemEventLines = ReceiveItemEventLines.OrderBy(l => l.LineNumber).Select(l =>
            {
                var line = l.CloneLine(false);
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
