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
    /// A SaleOrder: its lines (read with it), totals worked out from them, and what has been paid on it.
    /// </summary>
    public class SaleOrder : EntityBase, ISAPISaleOrder, VALNEVIK.Huxley.Services.API.Validation.IOccurredEvent
    {
        private bool _linesOrdered;

        public string EventId { get; set; }

        public DateTime DateOccurred { get; set; }

        public int? CardId { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public int? SourceTemplateId { get; set; }

        public int? ActivitySlipTransactionId { get; set; }

        public int? CategoryId { get; set; }

        public string ReferenceForCard { get; set; }

        public int? OriginatingQuoteId { get; set; }

        public int? BackOrderedEventId { get; set; }

        public decimal PaidToDateValue { get; set; }

        public decimal? PaidToDateForeign { get; set; } = 0m;

        [IncludeWithParent]
        public List<SaleOrderLineBase> LineItems { get; set; } = new List<SaleOrderLineBase>();

        /// <summary>
        /// The lines in their order on the SaleOrder.
        /// </summary>
        [NotMapped]
        public IList<ISaleOrderLineBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ISaleOrderLineBase, SaleOrderLineBase>(LineItems);
            }
        }

        [NotMapped]
        public bool IsForeignSale => ForeignCurrencyId.HasValue;

        [NotMapped]
        public decimal? AmountForeign => IsForeignSale ? LineItems.OfType<SaleOrderFinancialLine>().Sum(l => l.AmountForeign ?? 0m) : (decimal?)null;

        /// <summary>The tax converted at the order's rate (local amounts are foreign amounts divided by the rate).</summary>
        [NotMapped]
        public decimal? EffectiveTaxAmountForeign => IsForeignSale
            ? decimal.Round(EffectiveTaxAmount.Value * CurrencyExchangeRate.GetValueOrDefault(1m), 2, MidpointRounding.AwayFromZero)
            : (decimal?)null;

        /// <summary>
        /// The total of the lines, net of tax.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<SaleOrderFinancialLine>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of an order is the total of its lines"));

        /// <summary>
        /// The tax of the lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => LineItems.OfType<SaleOrderFinancialLine>().Sum(l => l.EffectiveTax), v => throw new InvalidOperationException("The tax of an order is the tax of its lines"));

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        /// <summary>
        /// The tax-inclusive unit prices are not kept: they are cleared before the order is saved.
        /// </summary>
        public void SetNullInclusiveUnitAmounts()
        {
            foreach (var line in LineItems.OfType<SaleOrderItemLine>())
            {
                line.UnitAmountInclusive = null;
            }
            foreach (var line in LineItems.OfType<SaleOrderTimeBillingLine>())
            {
                line.UnitAmountInclusive = null;
            }
        }

        public IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers)
        {
            return separateSalesIdentifiers ? IdentifierSequenceEventType.SaleOrder : IdentifierSequenceEventType.SaleInvoice;
        }

        public ISAPISaleOrder Clone()
        {
            return CloneAs<ISAPISaleOrder>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (SaleOrder)base.Duplicate();
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l => l.DuplicateLine()).ToList();
            copy.PaidToDateValue = 0;
            copy.PaidToDateForeign = 0m;
            return copy;
        }

        /// <summary>
        /// What was last done with the order's document (printed, emailed).
        /// </summary>
        public DocumentAction? DocumentActionPerformed { get; set; }

        /// <summary>
        /// The order's status (a SaleOrderStatus), as stored.
        /// </summary>
        public int Status { get; set; }

        SaleOrderStatus ISaleOrder.Status
        {
            get { return (SaleOrderStatus)Status; }
            set { Status = (int)value; }
        }
    }
}
