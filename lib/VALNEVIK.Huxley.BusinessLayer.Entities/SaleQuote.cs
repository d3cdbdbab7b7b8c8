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
    /// A SaleQuote: its lines (read with it), totals worked out from them, and what has been paid on it.
    /// </summary>
    public class SaleQuote : EntityBase, ISAPISaleQuote, VALNEVIK.Huxley.Services.API.Validation.ISale,
        VALNEVIK.Huxley.Services.API.Validation.IOccurredEvent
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



        public decimal PaidToDateValue { get; set; }

        public decimal? PaidToDateForeign { get; set; }

        [IncludeWithParent]
        public List<SaleQuoteLineBase> LineItems { get; set; } = new List<SaleQuoteLineBase>();

        /// <summary>
        /// The lines in their order on the SaleQuote.
        /// </summary>
        [NotMapped]
        public IList<ISaleQuoteLineBase> Lines
        {
            get
            {
                if (!_linesOrdered)
                {
                    LineItems = LineItems.OrderBy(l => l.LineOrder).ToList();
                    _linesOrdered = true;
                }
                return new InterfaceList<ISaleQuoteLineBase, SaleQuoteLineBase>(LineItems);
            }
        }

        [NotMapped]
        public bool IsForeignSale => ForeignCurrencyId.HasValue;

        /// <summary>
        /// The total of the lines, net of tax.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineItems.OfType<SaleQuoteFinancialLine>().Sum(l => l.LineAmount), v => throw new InvalidOperationException("The amount of a quote is the total of its lines"));

        /// <summary>
        /// The tax of the lines.
        /// </summary>
        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => LineItems.OfType<SaleQuoteFinancialLine>().Sum(l => l.EffectiveTax), v => throw new InvalidOperationException("The tax of a quote is the tax of its lines"));

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        /// <summary>
        /// The tax-inclusive unit prices are not kept: they are cleared before the quote is saved.
        /// </summary>
        public void SetNullInclusiveUnitAmounts()
        {
            foreach (var line in LineItems.OfType<SaleQuoteItemLine>())
            {
                line.UnitAmountInclusive = null;
            }
            foreach (var line in LineItems.OfType<SaleQuoteTimeBillingLine>())
            {
                line.UnitAmountInclusive = null;
            }
        }

        public IdentifierSequenceEventType GetIdentifierSequenceEventType(bool separateSalesIdentifiers)
        {
            return separateSalesIdentifiers ? IdentifierSequenceEventType.Quote : IdentifierSequenceEventType.SaleInvoice;
        }

        public ISAPISaleQuote Clone()
        {
            return CloneAs<ISAPISaleQuote>();
        }

        public override EntityBase Duplicate()
        {
            var copy = (SaleQuote)base.Duplicate();
            copy.LineItems = LineItems.OrderBy(l => l.LineOrder).Select(l => l.DuplicateLine()).ToList();
            copy.PaidToDateValue = 0;
            copy.PaidToDateForeign = null;
            return copy;
        }

        /// <summary>
        /// What was last done with the quote's document (printed, emailed).
        /// </summary>
        public DocumentAction? DocumentActionPerformed { get; set; }

        /// <summary>
        /// The quote's status (a SaleQuoteStatus), as stored.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// The status the quote had before it was accepted.
        /// </summary>
        public int PreviousStatus { get; set; }

        SaleQuoteStatus ISaleQuote.Status
        {
            get { return (SaleQuoteStatus)Status; }
            set { Status = (int)value; }
        }

        public int? SalesPersonId { get; set; }

        public int? ShippingMethodId { get; set; }

        public int? ReferralSourceId { get; set; }
    }
}
