/*
 * Holds a payroll liability payment and its lines, with the amount columns reached through
 * IMutableAmount wrappers. Lines wraps EventLines in a new InterfaceList on every read, so there
 * is no cached state to reset. Reverse flips the signs of the payment and its lines, Duplicate
 * builds an unsaved copy, and Clone builds a copy that shares the line objects.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A payment of payroll liabilities out of an account.</summary>
    public class PayLiabilityEvent : BusinessEvent, ISAPIPayLiabilityEvent
    {
        /// <summary>
        /// Mapped to the Amount column so that the name Amount is free for the wrapper.
        /// </summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public string CardLastName { get; set; }

        public string CardFirstName { get; set; }

        public string CardCompanyName { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public bool? IsElectronicallyProcessed { get; set; }

        public int? ReversedPayLiabilityEventId { get; set; }

        public string Text01 { get; set; }

        [InverseProperty(nameof(PayLiabilityEventLineBase.PayLiabilityEvent))]
        public List<PayLiabilityEventLineBase> EventLines { get; set; } = new List<PayLiabilityEventLineBase>();

        [NotMapped]
        public IList<IPayLiabilityEventLineBase> Lines => new InterfaceList<IPayLiabilityEventLineBase, PayLiabilityEventLineBase>(EventLines);

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>The reversal pays the amounts back: the payment's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            // After the base reversal, an AmountValue of 200 becomes -200 and each line's
            // AmountValue flips; a null AmountForeign stays null.
            base.Reverse();
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            foreach (var line in EventLines)
            {
                line.AmountValue = -line.AmountValue;
            }
        }

        public override EntityBase Duplicate()
        {
            // Lines are copied in LineNumber order through CloneLine, which zeroes their record
            // ids, detaches them and copies their details.
            var copy = (PayLiabilityEvent)base.Duplicate();
            copy.EventLines = EventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIPayLiabilityEvent Clone()
        {
            // The copy gets a new list that holds the same line objects: adding or removing lines
            // on it leaves the original's list unchanged, while an edit to a line shows in both.
            var copy = (PayLiabilityEvent)MemberwiseClone();
            copy.EventLines = new List<PayLiabilityEventLineBase>(EventLines);
            return copy;
        }
    }
}
