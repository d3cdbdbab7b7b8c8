/*
 * Keeps a debit settlement's amounts, currency details and links, and owns its lines in
 * SettlePurchaseReturnEventLines. The amount properties wrap the stored columns, so reads and
 * writes go straight to them. Lines is a cached LineCollection view that numbers lines through
 * LineNumber. Reverse flips signs on the event and its lines. Duplicate and Clone both copy lines
 * through CloneLine: Duplicate makes new lines in LineNumber order, and Clone keeps each line's
 * record id and list order.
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
    /// <summary>The settlement of a supplier debit against the supplier's bills and purchase orders.</summary>
    public class SettlePurchaseReturnEvent : BusinessEvent, ISAPISettlePurchaseReturnEvent
    {
        /// <summary>
        /// Built on the first read of Lines and reused after that; copies clear it so they never
        /// share the source's view.
        /// </summary>
        private LineCollection<ISettlePurchaseReturnEventLineBase, SettlePurchaseReturnEventLineBase> _lines;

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

        public int? PurchaseEventId { get; set; }

        public int? TransactionEventId { get; set; }

        /// <summary>
        /// Whether a payment is foreign depends only on a foreign currency id being set, not on
        /// AmountForeign.
        /// </summary>
        [NotMapped]
        public bool IsForeignPayment => ForeignCurrencyId.HasValue;

        [InverseProperty(nameof(SettlePurchaseReturnEventLineBase.SettlePurchaseReturnEvent))]
        public List<SettlePurchaseReturnEventLineBase> SettlePurchaseReturnEventLines { get; set; } = new List<SettlePurchaseReturnEventLineBase>();

        [NotMapped]
        public IList<ISettlePurchaseReturnEventLineBase> Lines => _lines ?? (_lines =
            new LineCollection<ISettlePurchaseReturnEventLineBase, SettlePurchaseReturnEventLineBase>(SettlePurchaseReturnEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal takes the settlement back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // At event level only Amount and AmountForeign change sign; the effective tax and
            // allocated amounts keep their values.
            AmountValue = -AmountValue;
            // A null foreign amount stays null when negated, while for example 120 becomes -120.
            AmountForeign = -AmountForeign;
            foreach (var line in SettlePurchaseReturnEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
                // Flipping the gain or loss with the amounts turns a recorded gain of 5 into a
                // loss of -5.
                line.GainLossAmount = -line.GainLossAmount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (SettlePurchaseReturnEvent)base.Duplicate();
            // Cleared so that the copy's Lines builds a fresh view over its own line list instead
            // of any view carried over from the source.
            copy._lines = null;
            // Lines are copied in LineNumber order, and CloneLine zeroes their ids, so they are
            // stored as new lines.
            copy.SettlePurchaseReturnEventLines = SettlePurchaseReturnEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPISettlePurchaseReturnEvent Clone()
        {
            // MemberwiseClone copies every field, including RecordID and the cached view, which is
            // cleared next.
            var copy = (SettlePurchaseReturnEvent)MemberwiseClone();
            copy._lines = null;
            copy.SettlePurchaseReturnEventLines = SettlePurchaseReturnEventLines.Select(l =>
            {
                var line = l.CloneLine();
                // Puts back the record id that CloneLine zeroed, so each cloned line matches its
                // stored line; its link to an event stays cleared.
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
