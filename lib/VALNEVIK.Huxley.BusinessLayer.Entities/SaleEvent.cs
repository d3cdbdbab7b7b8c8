/*
 * Holds a sale as stored, with its lines and payment schedules, and works its totals out from the
 * lines on every read instead of keeping them. The amount, tax, inclusive and foreign totals throw
 * when assigned, while the stored paid-to-date value, measured against those totals, decides
 * whether the sale is open or overpaid. InvokeOnLoaded takes the FirstLoaded figures once after
 * reading; until then those figures follow the current values. Reverse, Duplicate and Clone each
 * build new line lists through CloneLine rather than keeping the old line objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale (invoice) to a customer: its lines and payment schedule (read with it), totals worked out from the
    /// lines, what has been received on it, and the figures it had when it was read from the file.
    /// </summary>
    public class SaleEvent : BusinessEvent, ISAPISaleEvent, VALNEVIK.Huxley.BusinessLayer.API.IInventoryBasedEvent,
        ISale, ISalePurchase, ISalePurchaseRoot, IShipping, IEventRoot, IOccurredEvent
    {
        /// <summary>
        /// Cached Lines wrapper built around SaleEventLines; it is cleared whenever that list is
        /// replaced.
        /// </summary>
        private LineCollection<ISaleEventLineBase, SaleEventLineBase> _lines;
        /// <summary>
        /// Figures taken by InvokeOnLoaded; null until then, and null in a duplicate.
        /// </summary>
        private LoadedFigures _loaded;
        /// <summary>
        /// Created on the first read of Properties.
        /// </summary>
        private Dictionary<string, PropertyObject> _properties;

        public Guid? UID { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public int? ShippingMethodId { get; set; }

        public int? SalesPersonId { get; set; }

        public int? ReferralSourceId { get; set; }

        public string Address { get; set; }

        public string ReferenceForCard { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        /// <summary>The credit terms of the sale.</summary>
        public Term Term { get; set; }

        /// <summary>The sale's credit terms; a sale given none has terms of nothing (no discount, charge or days).</summary>
        ITerm ISalePurchaseRoot.CreditTerms => Term ?? new Term();

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public bool IsHistorical { get; set; }

        public VoucherOrigin Origin { get; set; }

        /// <summary>The screen the sale was entered on (BusinessEventScreenId).</summary>
        public int? CreatedByScreenId { get; set; }

        [Column("PaidToDate")]
        public decimal PaidToDateValue { get; set; }

        public decimal PaidToDateForeign { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public DateTime? DateClosed { get; set; }

        public int? SourceSaleOrderId { get; set; }

        public int? SourceSaleQuoteId { get; set; }

        public int? ActivitySlipTransactionId { get; set; }

        public int? ActivityTransactionId { get; set; }

        public int? OnlinePaymentMethod { get; set; }

        public bool? CanApplySurcharge { get; set; }

        public bool? CanApplyBPay { get; set; }

        public int DeliveryIntention { get; set; }

        public bool IsDeposited { get; set; }

        public bool IsPurged { get; set; }

        public DocumentAction? DocumentActionPerformed { get; set; }

        /// <summary>The total of the lines net of tax, stored with the sale.</summary>
        [Column("Amount")]
        public decimal AmountTotal
        {
            // Only lines that implement IAmountsLine count, and with no lines the total is 0. The
            // empty setter discards whatever is assigned, such as the value read from the column,
            // so the total is always the sum of the current lines.
            get => AmountLines.Sum(l => l.Amount.Value);
            set { }
        }

        /// <summary>The tax of the lines, stored with the sale.</summary>
        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxTotal
        {
            // Only lines whose TaxTransaction is set add tax. As with AmountTotal, the setter
            // discards assigned values.
            get => TaxedLines.Sum(t => t.EffectiveTaxAmount.Value);
            set { }
        }

        [IncludeWithParent]
        [InverseProperty(nameof(SaleEventLineBase.SaleEvent))]
        public List<SaleEventLineBase> SaleEventLines { get; set; } = new List<SaleEventLineBase>();

        [IncludeWithParent]
        [InverseProperty(nameof(InvoicePaymentSchedule.SaleEvent))]
        public List<InvoicePaymentSchedule> InvoicePaymentSchedules { get; set; } = new List<InvoicePaymentSchedule>();

        [NotMapped]
        public IList<ISaleEventLineBase> Lines => _lines ?? (_lines = new LineCollection<ISaleEventLineBase, SaleEventLineBase>(SaleEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>
        /// A new wrapper over InvoicePaymentSchedules on each read; unlike Lines, it is not cached.
        /// </summary>
        [NotMapped]
        public IList<IInvoicePaymentSchedule> PaymentSchedules => new InterfaceList<IInvoicePaymentSchedule, InvoicePaymentSchedule>(InvoicePaymentSchedules);

        [NotMapped]
        public bool IsForeignSale => ForeignCurrencyId.HasValue;

        /// <summary>
        /// Assigning throws because the value comes from the lines; change a line's amount instead.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountTotal, v => throw new InvalidOperationException("The amount of a sale is the total of its lines"));

        [NotMapped]
        public decimal? AmountForeign
        {
            // Null for a sale in the local currency; otherwise a line with no foreign amount
            // counts as 0.
            get => IsForeignSale ? AmountLines.Sum(l => l.AmountForeign ?? 0m) : (decimal?)null;
            set => throw new InvalidOperationException("The foreign amount of a sale is the total of its lines");
        }

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxTotal, v => throw new InvalidOperationException("The tax of a sale is the tax of its lines"));

        [NotMapped]
        public decimal EffectiveTaxAmountForeign => TaxedLines.Sum(t => t.EffectiveTaxAmountForeign);

        /// <summary>
        /// Amount plus tax: for example, lines of 100 with 10 of tax give 110.
        /// </summary>
        [NotMapped]
        public IMutableAmount InclusiveAmount => new MutableAmount(() => AmountTotal + EffectiveTaxTotal, v => throw new InvalidOperationException("The total of a sale is the total of its lines"));

        /// <summary>
        /// A null AmountForeign counts as 0 here.
        /// </summary>
        [NotMapped]
        public decimal InclusiveAmountForeign => (AmountForeign ?? 0m) + EffectiveTaxAmountForeign;

        /// <summary>
        /// Sums only the freight lines, by their stored AmountValue.
        /// </summary>
        [NotMapped]
        public decimal FreightAmount => SaleEventLines.OfType<SaleEventFreightLine>().Sum(l => l.AmountValue);

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        /// <summary>
        /// Typed as the concrete MutableAmount. The three explicit implementations below return
        /// this same value under each interface.
        /// </summary>
        [NotMapped]
        public MutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        IMutableAmount VALNEVIK.Huxley.API.Entities.ISaleEvent.AllocatedAmount => AllocatedAmount;

        IMutableAmount VALNEVIK.Huxley.Services.API.Events.ISAPIBaseTransferEvent.AllocatedAmount => AllocatedAmount;

        IMutableAmount VALNEVIK.Huxley.Services.API.Events.ISAPISaleEvent.AllocatedAmount => AllocatedAmount;

        /// <summary>Received more than the total (for a credit, less): an overpaid sale is closed.</summary>
        [NotMapped]
        public bool IsOverpaid
        {
            get
            {
                // For example, with a total of 100, receiving 120 makes the sale overpaid. For a
                // credit of -50, receiving -60 makes it overpaid because -60 is below the total. A
                // total of exactly 0 uses the first rule.
                var total = AmountTotal + EffectiveTaxTotal;
                return total >= 0 ? PaidToDateValue > total : PaidToDateValue < total;
            }
        }

        /// <summary>Open until what has been received reaches the total.</summary>
        [NotMapped]
        public bool IsOpen => PaidToDateValue != AmountTotal + EffectiveTaxTotal && !IsOverpaid;

        /// <summary>
        /// Created empty on first read and kept for the life of the sale object.
        /// </summary>
        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());

        /// <summary>
        /// Each FirstLoaded value comes from the figures taken at load, or from the current figures
        /// while none have been taken.
        /// </summary>
        [NotMapped]
        public string FirstLoadedEventId => Loaded.EventId;

        [NotMapped]
        public int? FirstLoadedCurrencyId => Loaded.CurrencyId;

        /// <summary>
        /// A read-only view: assigning throws.
        /// </summary>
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

        [NotMapped]
        public int? FirstLoadedSalesPersonId => Loaded.SalesPersonId;

        [NotMapped]
        public int? FirstLoadedCategoryId => Loaded.CategoryId;

        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        /// <summary>The item lines, which move stock.</summary>
        [NotMapped]
        public IEnumerable<VALNEVIK.Huxley.BusinessLayer.API.IInventoryBasedEventLine> InventoryEventLines =>
            SaleEventLines.OrderBy(l => l.LineNumber).OfType<VALNEVIK.Huxley.BusinessLayer.API.IInventoryBasedEventLine>().ToList();

        /// <summary>The figures read from the file (the current ones while the sale is new).</summary>
        private LoadedFigures Loaded => _loaded ?? Current();

        /// <summary>
        /// Lines that carry amounts; other kinds of line are left out of Amount and AmountForeign.
        /// </summary>
        private IEnumerable<IAmountsLine> AmountLines =>
            SaleEventLines.OfType<IAmountsLine>();

        /// <summary>
        /// The tax transactions of the lines that have one; a line without a tax transaction adds
        /// no tax.
        /// </summary>
        private IEnumerable<ITaxTransaction> TaxedLines =>
            SaleEventLines.OfType<IFinancialLineBase>().Where(l => l.TaxTransaction != null).Select(l => l.TaxTransaction);

        /// <summary>Remembers the figures read from the file; called once when the sale is loaded.</summary>
        public void InvokeOnLoaded()
        {
            // Only the first call takes the figures. Later calls keep them, so they stay what the
            // sale held when it was first loaded.
            MarkLoaded();
            if (_loaded == null)
            {
                _loaded = Current();
            }
        }

        public IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers)
        {
            // Any miscellaneous line decides the result whatever the flag is; otherwise the flag
            // picks IncSale over InvSale.
            if (SaleEventLines.OfType<SaleEventMiscellaneousLine>().Any())
            {
                return IdentifierSequenceEventType.MiscInvSale;
            }
            return separateSalesIdentifiers ? IdentifierSequenceEventType.IncSale : IdentifierSequenceEventType.InvSale;
        }

        /// <summary>The reversal takes the amounts back: every line's amount and tax change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // New line objects in line-number order replace the list and the payment schedules are
            // dropped. _lines is cleared so that Lines wraps the new list instead of the old one.
            SaleEventLines = SaleEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(true)).ToList();
            InvoicePaymentSchedules = new List<InvoicePaymentSchedule>();
            _lines = null;
        }

        public override EntityBase Duplicate()
        {
            var copy = (SaleEvent)base.Duplicate();
            copy._lines = null;
            // Cleared so the duplicate's FirstLoaded figures follow its current values until it is
            // loaded itself.
            copy._loaded = null;
            // The copy gets its own dictionary with the same entries, so adding an entry to one
            // does not change the other.
            copy._properties = _properties == null ? null : new Dictionary<string, PropertyObject>(_properties);
            // Lines and schedules become new objects through CloneLine and CloneSchedule.
            copy.SaleEventLines = SaleEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine(false)).ToList();
            copy.InvoicePaymentSchedules = InvoicePaymentSchedules.Select(s => s.CloneSchedule()).ToList();
            // The UID, received and allocated amounts, closing date and purge flag are reset, so
            // the duplicate starts unpaid and, with a nonzero total, open.
            copy.UID = null;
            copy.PaidToDateValue = 0m;
            copy.PaidToDateForeign = 0m;
            copy.AllocatedAmountValue = 0m;
            copy.DateClosed = null;
            copy.IsPurged = false;
            return copy;
        }

        public ISAPISaleEvent Clone()
        {
            // MemberwiseClone shares _loaded and _properties with the original. Only the line and
            // schedule lists are rebuilt, and each keeps its RecordID so the copy refers to the
            // same records.
            var copy = (SaleEvent)MemberwiseClone();
            copy._lines = null;
            copy.SaleEventLines = SaleEventLines.OrderBy(l => l.LineNumber).Select(l =>
            {
                var line = l.CloneLine(false);
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            copy.InvoicePaymentSchedules = InvoicePaymentSchedules.Select(s =>
            {
                var schedule = s.CloneSchedule();
                schedule.RecordID = s.RecordID;
                return schedule;
            }).ToList();
            return copy;
        }

        private LoadedFigures Current()
        {
            // A snapshot of the current figures: EventId is copied, and the totals are worked out
            // from the lines as they stand at this moment.
            return new LoadedFigures
            {
                EventId = EventId,
                CurrencyId = ForeignCurrencyId,
                Amount = AmountTotal,
                AmountForeign = AmountForeign,
                InclusiveAmount = AmountTotal + EffectiveTaxTotal,
                InclusiveAmountForeign = InclusiveAmountForeign,
                FreightAmount = FreightAmount,
                SalesPersonId = SalesPersonId,
                CategoryId = CategoryId
            };
        }

        /// <summary>
        /// A plain holder for the figures; InclusiveAmount is Amount plus tax at the time the
        /// figures were taken.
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
            public int? SalesPersonId;
            public int? CategoryId;
        }
    }
}
