/*
 * Holds a superannuation payment and its lines. Unlike the other amounts, Amount is a plain
 * decimal property, and the transfer interfaces see it through explicit IMutableAmount members.
 * Lines wraps EventLines afresh on each read. Reverse flips the signs, Duplicate makes an unsaved
 * copy, and Clone makes a copy that shares the line objects.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A payment of the employees' superannuation to their funds.
    /// </summary>
    public class PaySuperannuationEvent : BusinessEvent, ISAPIPaySuperannuationEvent
    {
        public decimal Amount { get; set; }

        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public int? AccountId { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public int? ReversedPaySuperannuationEventId { get; set; }

        /// <summary>The card the payment is made to (a superannuation fund's supplier card), when it has one.</summary>
        public int? CardId { get; set; }

        [InverseProperty(nameof(PaySuperannuationEventLine.PaySuperannuationEvent))]
        public List<PaySuperannuationEventLine> EventLines { get; set; } = new List<PaySuperannuationEventLine>();

        [NotMapped]
        public IList<IPaySuperannuationEventLine> Lines => new InterfaceList<IPaySuperannuationEventLine, PaySuperannuationEventLine>(EventLines);

        /// <summary>
        /// Wraps the plain Amount property; the base interface's Amount below forwards here, so
        /// both give a wrapper over the same value.
        /// </summary>
        IMutableAmount IBaseTransferEvent.Amount => new MutableAmount(() => Amount, v => Amount = v);

        IMutableAmount IBaseTransferEventBase.Amount => ((IBaseTransferEvent)this).Amount;

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal pays the amounts back: the payment's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            // After the base reversal, an Amount of 300 becomes -300 and each line's Amount flips;
            // a null AmountForeign stays null.
            base.Reverse();
            Amount = -Amount;
            AmountForeign = -AmountForeign;
            foreach (var line in EventLines)
            {
                line.Amount = -line.Amount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (PaySuperannuationEvent)base.Duplicate();
            // Lines are cloned in their list order, not sorted, each with RecordID 0 and no parent
            // link.
            copy.EventLines = EventLines.Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIPaySuperannuationEvent Clone()
        {
            var copy = (PaySuperannuationEvent)MemberwiseClone();
            // The copy gets a new list with the same line objects: list changes on the copy stay
            // separate, while an edit to a line shows in both.
            copy.EventLines = new List<PaySuperannuationEventLine>(EventLines);
            return copy;
        }
    }
}
