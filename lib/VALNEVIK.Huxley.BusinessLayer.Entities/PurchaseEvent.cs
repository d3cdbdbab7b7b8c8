/*
 * Models a supplier bill whose money totals come from its lines. The net and tax totals are sums
 * over PurchaseEventLines, and the mapped Amount and EffectiveTaxAmount columns take those sums.
 * Setting any total through its amount wrapper throws; only the paid and allocated wrappers write
 * back to stored columns. MarkPurchaseLoaded snapshots the figures at load time for the
 * FirstLoaded properties, which show the live figures until then. Reverse, Duplicate and Clone
 * each rebuild the line list from per-line clones in LineNumber order and drop the cached Lines
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A purchase (bill) from a supplier: its lines (read with it), totals worked out from them, what has been paid
    /// on it, and the figures it had when it was read from the file.
    /// </summary>
    public class PurchaseEvent : BusinessEvent, ISAPIPurchaseEvent, IInventoryBasedEvent,
        ISalePurchase, ISalePurchaseRoot, IShipping, IEventRoot, IOccurredEvent
    {
        /// <summary>
        /// Lazily built view over PurchaseEventLines; it is cleared whenever that list is replaced,
        /// so that the next read wraps the new list.
        /// </summary>
        private LineCollection<IPurchaseEventLineBase, PurchaseEventLineBase> _lines;
        /// <summary>
        /// The snapshot taken by MarkPurchaseLoaded; while it is null, Loaded falls back to the
        /// current figures.
        /// </summary>
        private LoadedFigures _loaded;
        private Dictionary<string, PropertyObject> _properties;

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ShippingMethodId { get; set; }

        public string Address { get; set; }

        /// <summary>The supplier's own number for the bill (their invoice number).</summary>
        public string ReferenceForCard { get; set; }

        public string Comment { get; set; }

        /// <summary>The credit terms of the bill.</summary>
        public Term Term { get; set; }

        /// <summary>The bill's credit terms; a bill given none has terms of nothing (no discount, charge or days).</summary>
        ITerm ISalePurchaseRoot.CreditTerms => Term ?? new Term();

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public bool IsHistorical { get; set; }

        public VoucherOrigin Origin { get; set; }

        [Column("PaidToDate")]
        public decimal PaidToDateValue { get; set; }

        public decimal PaidToDateForeign { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public DateTime? DateClosed { get; set; }

        public int? SourcePurchaseOrderId { get; set; }

        public int? SourcePurchaseQuoteId { get; set; }

        public bool IsDeposited { get; set; }

        public bool? TaxablePaymentsReporting { get; set; }

        public bool IsPurged { get; set; }

        /// <summary>The screen the bill was entered on (BusinessEventScreenId).</summary>
        public int? CreatedByScreenId { get; set; }

        public DocumentAction? DocumentActionPerformed { get; set; }

        /// <summary>The total of the lines net of tax, stored with the bill.</summary>
        [Column("Amount")]
        public decimal AmountTotal
        {
            // Sums the lines that carry amounts, so a bill with no lines totals 0; lines of 100
            // and -20 give 80.
            get => AmountLines.Sum(l => l.Amount.Value);
            // Assigned values are discarded, so a value read from the column never replaces the
            // sum of the lines.
            set { }
        }

        /// <summary>The tax of the lines, stored with the bill.</summary>
        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxTotal
        {
            // Only financial lines with a tax transaction count; a line without one adds no tax.
            get => TaxedLines.Sum(t => t.EffectiveTaxAmount.Value);
            set { }
        }

        [IncludeWithParent]
        [InverseProperty(nameof(PurchaseEventLineBase.PurchaseEvent))]
        public List<PurchaseEventLineBase> PurchaseEventLines { get; set; } = new List<PurchaseEventLineBase>();

        [NotMapped]
        public IList<IPurchaseEventLineBase> Lines => _lines ?? (_lines = new LineCollection<IPurchaseEventLineBase, PurchaseEventLineBase>(PurchaseEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public bool IsForeignPurchase => ForeignCurrencyId.HasValue;

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountTotal, v => throw new InvalidOperationException("The amount of a bill is the total of its lines"));

        [NotMapped]
        public decimal? AmountForeign
        {
            // Null for a local bill. For a foreign bill it sums the lines' foreign amounts, with a
            // missing one counted as 0: foreign amounts of 100 and none give 100.
            get => IsForeignPurchase ? AmountLines.Sum(l => l.AmountForeign ?? 0m) : (decimal?)null;
            set => throw new InvalidOperationException("The foreign amount of a bill is the total of its lines");
        }

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxTotal, v => throw new InvalidOperationException("The tax of a bill is the tax of its lines"));

        /// <summary>
        /// Unlike AmountForeign this is never null; with no taxed lines it is 0.
        /// </summary>
        [NotMapped]
        public decimal EffectiveTaxAmountForeign => TaxedLines.Sum(t => t.EffectiveTaxAmountForeign);

        /// <summary>
        /// Net plus tax: a net total of 100 with tax of 10 gives 110.
        /// </summary>
        [NotMapped]
        public IMutableAmount InclusiveAmount => new MutableAmount(() => AmountTotal + EffectiveTaxTotal, v => throw new InvalidOperationException("The total of a bill is the total of its lines"));

        /// <summary>
        /// A local bill counts its null foreign amount as 0 and adds the foreign tax.
        /// </summary>
        [NotMapped]
        public decimal InclusiveAmountForeign => (AmountForeign ?? 0m) + EffectiveTaxAmountForeign;

        /// <summary>
        /// Sums only the freight lines, by their stored amount.
        /// </summary>
        [NotMapped]
        public decimal FreightAmount => PurchaseEventLines.OfType<PurchaseEventFreightLine>().Sum(l => l.AmountValue);

        /// <summary>
        /// Unlike the totals, this wrapper writes through to the stored PaidToDate column.
        /// </summary>
        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        [NotMapped]
        public MutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>
        /// The same allocated amount, which writes to AllocatedAmountValue, is exposed under each
        /// of the three interfaces.
        /// </summary>
        IMutableAmount VALNEVIK.Huxley.API.Entities.IPurchaseEvent.AllocatedAmount => AllocatedAmount;

        IMutableAmount VALNEVIK.Huxley.Services.API.Events.ISAPIBaseTransferEvent.AllocatedAmount => AllocatedAmount;

        IMutableAmount VALNEVIK.Huxley.Services.API.Events.ISAPIPurchaseEvent.AllocatedAmount => AllocatedAmount;

        /// <summary>Paid more than the total (for a debit, less): an overpaid bill is closed.</summary>
        [NotMapped]
        public bool IsOverpaid
        {
            get
            {
                // The sign of the total decides the test: with a total of 110, paying 120 is
                // overpaid; with a debit total of -50, a paid amount of -60 is overpaid, because
                // -60 < -50.
                var total = AmountTotal + EffectiveTaxTotal;
                return total >= 0 ? PaidToDateValue > total : PaidToDateValue < total;
            }
        }

        /// <summary>Open until what has been paid reaches the total.</summary>
        [NotMapped]
        public bool IsOpen => PaidToDateValue != AmountTotal + EffectiveTaxTotal && !IsOverpaid;

        /// <summary>
        /// Created empty on first read.
        /// </summary>
        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());

        /// <summary>
        /// The FirstLoaded values come from the snapshot, or from the live figures while no
        /// snapshot exists.
        /// </summary>
        [NotMapped]
        public string FirstLoadedEventId => Loaded.EventId;

        [NotMapped]
        public int? FirstLoadedCurrencyId => Loaded.CurrencyId;

        [NotMapped]
        public IAmount FirstLoadedAmount => new MutableAmount(() => Loaded.Amount, v => throw new InvalidOperationException());

        [NotMapped]
        public decimal? FirstLoadedAmountForeign => Loaded.AmountForeign;

        [NotMapped]
        public IAmount FirstLoadedInclusiveAmount => new MutableAmount(() => Loaded.InclusiveAmount, v => throw new InvalidOperationException());

        [NotMapped]
        public decimal FirstLoadedInclusiveAmountForeign => Loaded.InclusiveAmountForeign;

        [NotMapped]
        public decimal FirstLoadedFreightAmount => Loaded.FreightAmount;

        /// <summary>
        /// The inventory category is the bill's own CategoryId.
        /// </summary>
        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        /// <summary>The item lines, which move stock.</summary>
        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines =>
            PurchaseEventLines.OrderBy(l => l.LineNumber).OfType<IInventoryBasedEventLine>().ToList();

        /// <summary>The figures read from the file (the current ones while the bill is new).</summary>
        private LoadedFigures Loaded => _loaded ?? Current();

        private IEnumerable<IAmountsLine> AmountLines =>
            PurchaseEventLines.OfType<IAmountsLine>();

        private IEnumerable<ITaxTransaction> TaxedLines =>
            PurchaseEventLines.OfType<IFinancialLineBase>().Where(l => l.TaxTransaction != null).Select(l => l.TaxTransaction);

        /// <summary>Remembers the figures read from the file; called once when the bill is loaded.</summary>
        public void MarkPurchaseLoaded()
        {
            // The base MarkLoaded runs first. A snapshot is taken only if none exists, so a second
            // call keeps the figures from the first.
            MarkLoaded();
            if (_loaded == null)
            {
                _loaded = Current();
            }
        }

        public IdentifierSequenceEventType GetIdentifierSequenceEventType()
        {
            // Any miscellaneous line makes the bill a miscellaneous purchase; otherwise, including
            // when there are no lines, it is a bill.
            return PurchaseEventLines.OfType<PurchaseEventMiscellaneousLine>().Any()
                ? IdentifierSequenceEventType.PurchaseMiscellaneous
                : IdentifierSequenceEventType.PurchaseBill;
        }

        /// <summary>The reversal takes the amounts back: every line's amount and tax change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // Each line is cloned with reverse set, which negates the amounts of financial lines,
            // and the cached view is dropped so Lines wraps the new list.
            PurchaseEventLines = PurchaseEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(true)).ToList();
            _lines = null;
        }

        public override EntityBase Duplicate()
        {
            // The copy gets fresh lines, with nothing paid, allocated, closed or purged. Its
            // snapshot is cleared, so its FirstLoaded values follow its own figures. Its
            // properties are in a new dictionary that holds the same PropertyObject entries.
            var copy = (PurchaseEvent)base.Duplicate();
            copy._lines = null;
            copy._loaded = null;
            copy._properties = _properties == null ? null : new Dictionary<string, PropertyObject>(_properties);
            copy.PurchaseEventLines = PurchaseEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(false)).ToList();
            copy.PaidToDateValue = 0m;
            copy.PaidToDateForeign = 0m;
            copy.AllocatedAmountValue = 0m;
            copy.DateClosed = null;
            copy.IsPurged = false;
            return copy;
        }

        public ISAPIPurchaseEvent Clone()
        {
            // MemberwiseClone is shallow, so the copy shares the original's snapshot and
            // properties dictionary. Only the line list is rebuilt, and each cloned line keeps its
            // source line's RecordID, unlike the lines made by Duplicate.
            var copy = (PurchaseEvent)MemberwiseClone();
            copy._lines = null;
            copy.PurchaseEventLines = PurchaseEventLines.OrderBy(l => l.LineNumber).Select(l =>
            {
                var line = l.CloneLine(false);
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }

        private LoadedFigures Current()
        {
            // Captures the live figures; inclusive amounts are computed the same way as
            // InclusiveAmount and InclusiveAmountForeign.
            return new LoadedFigures
            {
                EventId = EventId,
                CurrencyId = ForeignCurrencyId,
                Amount = AmountTotal,
                AmountForeign = AmountForeign,
                InclusiveAmount = AmountTotal + EffectiveTaxTotal,
                InclusiveAmountForeign = InclusiveAmountForeign,
                FreightAmount = FreightAmount
            };
        }

        /// <summary>
        /// Plain values, so the snapshot stays fixed when the lines change later.
        /// </summary>
        private sealed class LoadedFigures
        {
            public string EventId;
            public int? CurrencyId;
            public decimal Amount;
            public decimal? AmountForeign;
            public decimal InclusiveAmount;
            public decimal InclusiveAmountForeign;
            public decimal FreightAmount;
        }
    }
}
