/*
 * Holds a customer payment as stored: the event's own amounts and payment details in columns, and
 * its lines, each paying one sale or sale order, in a list that the Lines view wraps.
 * RememberLoadedValues takes a snapshot of the event and of the lines it has at that moment, and
 * IsPropertyDirty and FirstLoadedEventId then compare against it. Reverse flips signs in place.
 * Duplicate builds a detached copy whose lines are new records, while Clone builds a copy whose
 * lines keep their record ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A payment received from a customer into an account, applied to the customer's sales and sale orders.</summary>
    public class ReceivePaymentEvent : BusinessEvent, ISAPIReceivePaymentEvent
    {
        /// <summary>
        /// Cached wrapper built around the ReceivePaymentEventLines list object, so it is cleared
        /// whenever that list is replaced.
        /// </summary>
        private LineCollection<IReceivePaymentEventLineBase, ReceivePaymentEventLineBase> _lines;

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

        public TransactionSourceOption? PaymentSource { get; set; }

        /// <summary>The payment method of the payment details (none when the payment has no details).</summary>
        public int? PaymentMethodId { get; set; }

        public string PaymentNotes { get; set; }

        public bool IsDeposited { get; set; }

        public bool IsTransfer { get; set; }

        public bool ReceiptAlreadyPrinted { get; set; }

        public DocumentAction DocumentActionPerformed { get; set; }

        [InverseProperty(nameof(ReceivePaymentEventLineBase.ReceivePaymentEvent))]
        public List<ReceivePaymentEventLineBase> ReceivePaymentEventLines { get; set; } = new List<ReceivePaymentEventLineBase>();

        /// <summary>
        /// Built on first use from the getter and setter of LineNumber, then reused until _lines is
        /// cleared.
        /// </summary>
        [NotMapped]
        public IList<IReceivePaymentEventLineBase> Lines => _lines ?? (_lines =
            new LineCollection<IReceivePaymentEventLineBase, ReceivePaymentEventLineBase>(ReceivePaymentEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public bool HasLines => ReceivePaymentEventLines.Count > 0;

        [NotMapped]
        public IPaymentDetails PaymentBankingDetails
        {
            // With no PaymentMethodId there are no details. Otherwise each read builds a fresh
            // PaymentDetailsVO, so changing the returned object does not change the payment.
            get { return PaymentMethodId.HasValue ? new PaymentDetailsVO { PaymentMethodId = PaymentMethodId.Value, PaymentNotes = PaymentNotes } : null; }
            set
            {
                // Null clears both fields. Notes are kept only when the value is a
                // PaymentDetailsVO; any other IPaymentDetails sets the method but clears the
                // notes.
                PaymentMethodId = value?.PaymentMethodId;
                PaymentNotes = (value as PaymentDetailsVO)?.PaymentNotes;
            }
        }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        /// <summary>
        /// The EventId remembered at load, or the current EventId when none was remembered, as for
        /// a new payment.
        /// </summary>
        [NotMapped]
        public string FirstLoadedEventId => (string)LoadedValues.Loaded(this, nameof(EventId)) ?? EventId;

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        /// <summary>Remembers the values read from the file, the event's and its lines'.</summary>
        public void RememberLoadedValues()
        {
            MarkLoaded();
            LoadedValues.Remember(this);
            // Only the lines in the list at this call are remembered.
            foreach (var line in ReceivePaymentEventLines)
            {
                LoadedValues.Remember(line);
            }
        }

        /// <summary>The reversal takes the payment back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // Negating a null AmountForeign leaves it null, so a payment in the local currency
            // keeps no foreign amount; the same holds for the lines' foreign and gain or loss
            // amounts. For example, 250 becomes -250.
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            foreach (var line in ReceivePaymentEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
                line.GainLossAmount = -line.GainLossAmount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (ReceivePaymentEvent)base.Duplicate();
            // Cleared so the copy's Lines wraps the copy's own list rather than the original's.
            copy._lines = null;
            // The copy gets new detached line objects in line-number order, each with RecordID 0,
            // so it shares nothing with the original's list.
            copy.ReceivePaymentEventLines = ReceivePaymentEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIReceivePaymentEvent Clone()
        {
            // MemberwiseClone copies the list reference, so the lines are rebuilt. Unlike
            // Duplicate, they stay in list order and keep their RecordID, so the copy refers to
            // the same line records.
            var copy = (ReceivePaymentEvent)MemberwiseClone();
            copy._lines = null;
            copy.ReceivePaymentEventLines = ReceivePaymentEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
