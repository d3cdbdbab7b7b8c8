/*
 * Holds money received into an account, or a bank deposit, together with its lines, its amounts as
 * mutable wrappers and its payment details stored as a method id and notes. The tax it reports
 * comes from the lines' tax transactions once they are set, and from the stored value otherwise.
 * Lines wraps CashReceiptEventLines in a collection built on first read that keeps each line's
 * LineNumber. Duplicate and Clone both reset that cached collection so that the copy wraps its own
 * list. Reverse changes the sign of the event's amounts and of every line's amounts.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>Money received into an account (a receipt), or a bank deposit of the money earlier events received.</summary>
    public class CashReceiptEvent : BusinessEvent, ISAPICashReceiptEvent, VALNEVIK.Huxley.Services.API.Validation.ITransferEvent
    {
        private IDictionary<string, PropertyObject> _properties;

        /// <summary>
        /// Wraps the list held by CashReceiptEventLines at first read; if that property is given a
        /// new list later, the cache still wraps the old one, so the copy methods null it.
        /// </summary>
        private LineCollection<ICashReceiptEventLineBase, CashReceiptEventLineBase> _lines;

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>
        /// Keeps the value written through EffectiveTaxAmountValue; it is read back only while no
        /// CashReceiptEventLine has a tax transaction.
        /// </summary>
        private decimal _storedTax;

        /// <summary>The tax of the receipt: that of its lines where it was worked out (SetTax), else as stored.</summary>
        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue
        {
            // Only CashReceiptEventLine lines count. Example: lines whose tax transactions hold
            // 1.50 and 2.00 read as 3.50 whatever _storedTax holds; with no transaction set,
            // _storedTax is returned.
            get => CashReceiptEventLines.OfType<CashReceiptEventLine>().Any(l => l.TaxTransaction != null)
                ? CashReceiptEventLines.OfType<CashReceiptEventLine>().Where(l => l.TaxTransaction != null).Sum(l => l.TaxTransaction.EffectiveTaxAmount.Value)
                : _storedTax;
            // The setter always writes _storedTax, so while any line carries a tax transaction, a
            // value set here does not show through the getter.
            set => _storedTax = value;
        }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        [Column("PaidToDate")]
        public decimal PaidToDateValue { get; set; }

        public int? AccountId { get; set; }

        public int? CardId { get; set; }

        public int? CategoryId { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public TransactionSourceOption? CashReceiptEventSource { get; set; }

        public bool DateOccurredIs13Period { get; set; }

        public int? ReversedCashReceiptEventId { get; set; }

        public bool IsDeposited { get; set; }

        /// <summary>The payment method of the payment details (none when the receipt has no details).</summary>
        public int? PaymentMethodId { get; set; }

        public string PaymentNotes { get; set; }

        public bool ReceiptAlreadyPrinted { get; set; }

        public DocumentAction DocumentActionPerformed { get; set; }

        [InverseProperty(nameof(CashReceiptEventLineBase.CashReceiptEvent))]
        public List<CashReceiptEventLineBase> CashReceiptEventLines { get; set; } = new List<CashReceiptEventLineBase>();

        [NotMapped]
        public IList<ICashReceiptEventLineBase> Lines => _lines ?? (_lines =
            new LineCollection<ICashReceiptEventLineBase, CashReceiptEventLineBase>(CashReceiptEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>The screen settings kept with the receipt while it is worked on (not stored).</summary>
        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());

        /// <summary>
        /// One bank deposit line of any kind makes the whole event read as a deposit; an event with
        /// no lines reads false.
        /// </summary>
        [NotMapped]
        public bool IsBankDeposit => CashReceiptEventLines.OfType<CashReceiptEventBankDepositLine>().Any();

        [NotMapped]
        public IPaymentDetails PaymentBankingDetails
        {
            // Without a method id there are no details, even when PaymentNotes holds text.
            get { return PaymentMethodId.HasValue ? new PaymentDetailsVO { PaymentMethodId = PaymentMethodId.Value, PaymentNotes = PaymentNotes } : null; }
            set
            {
                // A null value clears both the method id and the notes.
                PaymentMethodId = value?.PaymentMethodId;
                // Notes are kept only when the value is a PaymentDetailsVO; any other
                // implementation sets the method id and clears the notes.
                PaymentNotes = (value as PaymentDetailsVO)?.PaymentNotes;
            }
        }

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        /// <summary>Remembers the values read from the file.</summary>
        public void RememberLoadedValues()
        {
            MarkLoaded();
            LoadedValues.Remember(this);
        }

        /// <summary>The reversal takes the money back out: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            AmountValue = -AmountValue;
            // Negating a null AmountForeign leaves it null.
            AmountForeign = -AmountForeign;
            // Reads through the getter, so when lines carry tax transactions it is their sum,
            // negated, that is written to _storedTax.
            EffectiveTaxAmountValue = -EffectiveTaxAmountValue;
            // Line amounts change sign, but each line's TaxTransaction is left unchanged.
            foreach (var line in CashReceiptEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (CashReceiptEvent)base.Duplicate();
            copy._lines = null;
            // Lines are copied in LineNumber order through CloneLine, which zeroes each record id
            // and drops the link to the parent event.
            copy.CashReceiptEventLines = CashReceiptEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPICashReceiptEvent Clone()
        {
            // The Properties dictionary is not reset here, so the clone and the original share it.
            var copy = (CashReceiptEvent)MemberwiseClone();
            copy._lines = null;
            // Unlike Duplicate, each line keeps its list position, its record id and its tax
            // transaction, so the clone matches the original line for line; the tax transaction
            // objects are shared, not copied.
            copy.CashReceiptEventLines = CashReceiptEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                line.TaxTransaction = l.TaxTransaction;
                return line;
            }).ToList();
            return copy;
        }
    }
}
