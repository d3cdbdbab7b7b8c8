/*
 * Holds a supplier refund as stored: its own amounts and payment details in columns, and its
 * lines, each refunding one purchase, in a list that the Lines view wraps. Reverse flips the signs
 * of the event's and the lines' amounts in place. Duplicate gives a detached copy whose lines are
 * new records in line-number order, and Clone gives a copy whose lines keep their record ids.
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
    /// <summary>A refund received from a supplier into an account, for the supplier's debits.</summary>
    public class ReceiveRefundEvent : BusinessEvent, ISAPIReceiveRefundEvent
    {
        /// <summary>
        /// Cached Lines wrapper over ReceiveRefundEventLines; it is cleared whenever that list is
        /// replaced so that it never wraps a list the event no longer holds.
        /// </summary>
        private LineCollection<IReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine> _lines;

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

        public int? ReversedReceiveRefundEventId { get; set; }

        public bool IsDeposited { get; set; }

        public int? PaymentMethodId { get; set; }

        public string PaymentNotes { get; set; }

        [NotMapped]
        public VALNEVIK.Huxley.API.ValueObjects.IPaymentDetails PaymentBankingDetails
        {
            // Null when no method is set. Each read builds a new PaymentDetailsVO, so edits to the
            // returned object are not kept.
            get { return PaymentMethodId.HasValue ? new VALNEVIK.Huxley.BusinessLayer.ValueObjects.PaymentDetailsVO { PaymentMethodId = PaymentMethodId.Value, PaymentNotes = PaymentNotes } : null; }
            set
            {
                // Notes survive only when the value is a PaymentDetailsVO; any other
                // IPaymentDetails sets the method and clears the notes, and null clears both.
                PaymentMethodId = value?.PaymentMethodId;
                PaymentNotes = (value as VALNEVIK.Huxley.BusinessLayer.ValueObjects.PaymentDetailsVO)?.PaymentNotes;
            }
        }

        [InverseProperty(nameof(ReceiveRefundForPurchaseEventLine.ReceiveRefundEvent))]
        public List<ReceiveRefundForPurchaseEventLine> ReceiveRefundEventLines { get; set; } = new List<ReceiveRefundForPurchaseEventLine>();

        [NotMapped]
        public IList<IReceiveRefundForPurchaseEventLine> Lines => _lines ?? (_lines =
            new LineCollection<IReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine>(ReceiveRefundEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal takes the refund back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // The sign change uses lifted operators on the nullable fields, so a null foreign or
            // gain or loss amount stays null, while 80 becomes -80.
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            foreach (var line in ReceiveRefundEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
                line.GainLossAmount = -line.GainLossAmount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (ReceiveRefundEvent)base.Duplicate();
            copy._lines = null;
            // New detached line objects with RecordID 0, sorted by LineNumber, so the copy is
            // saved with new lines.
            copy.ReceiveRefundEventLines = ReceiveRefundEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIReceiveRefundEvent Clone()
        {
            // A shallow copy would share the line list, so the list is rebuilt. Lines keep their
            // list order and their RecordID, so they refer to the same records.
            var copy = (ReceiveRefundEvent)MemberwiseClone();
            copy._lines = null;
            copy.ReceiveRefundEventLines = ReceiveRefundEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
