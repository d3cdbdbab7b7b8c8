/*
 * Holds a customer refund and its lines, with the amount columns reached through IMutableAmount
 * wrappers. Lines is a collection over PayRefundEventLines that is built once and cached in
 * _lines. Reverse flips the amount signs, Duplicate makes an unsaved copy with its lines in
 * LineNumber order, and Clone keeps the line record ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A refund paid out of an account to a customer, for the customer's credits.</summary>
    public class PayRefundEvent : BusinessEvent, ISAPIPayRefundEvent
    {
        /// <summary>
        /// Cached by Lines; set to null on every copy so that the copy wraps its own line list.
        /// </summary>
        private LineCollection<IPayRefundForSaleEventLine, PayRefundForSaleEventLine> _lines;

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public TransactionSourceOption? RefundSource { get; set; }

        public int? ReversedPayRefundEventId { get; set; }

        public bool IsDeposited { get; set; }

        public bool ChequeAlreadyPrinted { get; set; }

        public DocumentAction DocumentActionPerformed { get; set; }

        [InverseProperty(nameof(PayRefundForSaleEventLine.PayRefundEvent))]
        public List<PayRefundForSaleEventLine> PayRefundEventLines { get; set; } = new List<PayRefundForSaleEventLine>();

        /// <summary>
        /// Built once on first access and given each line's LineNumber getter and setter.
        /// </summary>
        [NotMapped]
        public IList<IPayRefundForSaleEventLine> Lines => _lines ?? (_lines =
            new LineCollection<IPayRefundForSaleEventLine, PayRefundForSaleEventLine>(PayRefundEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal takes the refund back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            // After the base reversal, an AmountValue of 80 becomes -80, and each line's amount,
            // foreign amount and gain or loss flip; null foreign amounts stay null.
            base.Reverse();
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            foreach (var line in PayRefundEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
                line.GainLossAmount = -line.GainLossAmount;
            }
        }

        public override EntityBase Duplicate()
        {
            // Lines are cloned in LineNumber order with RecordID 0 and no parent link, so the copy
            // is saved as new rows.
            var copy = (PayRefundEvent)base.Duplicate();
            copy._lines = null;
            copy.PayRefundEventLines = PayRefundEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIPayRefundEvent Clone()
        {
            // MemberwiseClone shares _lines and the line list, so both are replaced. Each cloned
            // line keeps its RecordID but has no PayRefundEventID or parent, and the source order
            // is kept.
            var copy = (PayRefundEvent)MemberwiseClone();
            copy._lines = null;
            copy.PayRefundEventLines = PayRefundEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
