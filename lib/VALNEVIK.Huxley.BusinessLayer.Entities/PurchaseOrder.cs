using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A PurchaseOrder: its lines (read with it), totals worked out from them, and what has been paid on it.
    /// </summary>
    public class PurchaseOrder : EntityBase, ISAPIPurchaseOrder, VALNEVIK.Huxley.Services.API.Validation.IEventRoot,
        VALNEVIK.Huxley.Services.API.Validation.IOccurredEvent
    {
        private bool _linesOrdered;

        public string EventId { get; set; }

        public DateTime DateOccurred { get; set; }

        public int? CardId { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public int? SourceTemplateId { get; set; }


        public int? CategoryId { get; set; }

        public int? OriginatingQuoteId { get; set; }

        public int? BackOrderedEventId { get; set; }

        public string Memo { get; set; }

        public string ReferenceForCard { get; set; }

        public bool? TaxablePaymentsReporting { get; set; }

        [NotMapped]
        public bool? NotInvolveReceiveItem { get; set; }

        private IDictionary<string, PropertyObject> _properties;

        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());



        public decimal PaidToDateValue { get; set; }

        public decimal? PaidToDateForeign { get; set; } = 0m;

        [IncludeWithParent]
        public List<PurchaseOrderLineBase> LineItems { get; set; } = new List<PurchaseOrderLineBase>();

        /// <summary>
        /// The lines in their order on the PurchaseOrder.
        /// </summary>
        [NotMapped]
        public IList<IPurchaseOrderLineBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<IPurchaseOrderLineBase, PurchaseOrderLineBase>(LineItems);
            }
        }

        [NotMapped]
        public bool IsForeignPurchase => ForeignCurrencyId.HasValue;

        /// <summary>
        /// The total of the lines, net of tax.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<PurchaseOrderFinancialLine>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of a order is the total of its lines"));

        /// <summary>
        /// The tax of the lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => LineItems.OfType<PurchaseOrderFinancialLine>().Sum(l => l.EffectiveTax), v => throw new InvalidOperationException("The tax of a order is the tax of its lines"));

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        /// <summary>
        /// The tax-inclusive unit prices are not kept: they are cleared before the order is saved.
        /// </summary>
        public void SetNullInclusiveUnitAmounts()
        {
            foreach (var line in LineItems.OfType<PurchaseOrderItemLine>())
            {
                line.UnitAmountInclusive = null;
            }
        }

        public IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers)
        {
            return IdentifierSequenceEventType.PurchaseOrderNumber;
        }

        [NotMapped]
        public decimal? AmountForeign => IsForeignPurchase ? LineItems.OfType<PurchaseOrderFinancialLine>().Sum(l => l.AmountForeign ?? 0m) : (decimal?)null;

        /// <summary>The tax converted at the order's rate (local amounts are foreign amounts divided by the rate).</summary>
        [NotMapped]
        public decimal? EffectiveTaxAmountForeign => IsForeignPurchase
            ? decimal.Round(EffectiveTaxAmount.Value * CurrencyExchangeRate.GetValueOrDefault(1m), 2, MidpointRounding.AwayFromZero)
            : (decimal?)null;

        /// <summary>
        /// The order's status (a PurchaseOrderStatus), as stored.
        /// </summary>
        public int Status { get; set; }

        PurchaseOrderStatus IPurchaseOrder.Status
        {
            get { return (PurchaseOrderStatus)Status; }
            set { Status = (int)value; }
        }

        /// <summary>The order's number sequence.</summary>
        public IdentifierSequenceEventType GetIdentifierSequenceEventType()
        {
            return GetIdentifierSequenceEventType(false);
        }

        /// <summary>The amount of the order before it was reversed.</summary>
        [NotMapped]
        public decimal CachedAmount { get; set; }

        /// <summary>Makes this (duplicated) order the reversal of the order it was made from: its quantities and amounts change sign.</summary>
        public void Reverse()
        {
            foreach (var line in LineItems.OfType<PurchaseOrderFinancialLine>())
            {
                line.LineAmount = -line.LineAmount;
                line.AmountForeign = -line.AmountForeign;
                line.TaxAmount = -line.TaxAmount;
                line.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(line.StoredTaxTransaction, true);
                if (line is PurchaseOrderItemLine itemLine)
                {
                    itemLine.UnitCount = -itemLine.UnitCount;
                }
            }
        }

        public ISAPIPurchaseOrder Clone()
        {
            return CloneAs<ISAPIPurchaseOrder>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (PurchaseOrder)base.Duplicate();
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l => l.DuplicateLine()).ToList();
            copy.PaidToDateValue = 0;
            copy.PaidToDateForeign = 0m;
            return copy;
        }

        /// <summary>
        /// What was last done with the order's document (printed, emailed).
        /// </summary>
        public DocumentAction? DocumentActionPerformed { get; set; }

        public int? ShippingMethodId { get; set; }
    }
}
