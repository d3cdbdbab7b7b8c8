/*
 * Models money paid out of an account, keeping its lines in CashPaymentEventLines and presenting
 * them in order through Lines. The payment's tax is taken from the lines whenever any line has a
 * tax transaction, and from the stored column otherwise. The amounts are also reachable through
 * IMutableAmount wrappers that read and write the mapped fields. Reverse lets BusinessEvent mark
 * the reversal, then negates the event's amount, tax and foreign amount and each line's amounts.
 * Duplicate gives new unsaved lines in line-number order; Clone keeps record ids and tax
 * transactions.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>Money paid out of an account (spend money, a cheque or an electronic payment).</summary>
    public class CashPaymentEvent : BusinessEvent, ISAPICashPaymentEvent, VALNEVIK.Huxley.Services.API.Validation.ITransferEvent
    {
        /// <summary>
        /// Built on first use over CashPaymentEventLines. Copies clear it so that it is rebuilt
        /// over their own list.
        /// </summary>
        private LineCollection<ICashPaymentEventLineBase, CashPaymentEventLineBase> _lines;

        /// <summary>
        /// Created on first read of Properties. Clone copies the reference, so a clone and its
        /// source share one dictionary.
        /// </summary>
        private IDictionary<string, PropertyObject> _properties;

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        /// <summary>
        /// Holds the tax as read from or written to the column. It is returned only while no line
        /// has a tax transaction.
        /// </summary>
        private decimal _storedTax;

        /// <summary>The tax of the payment: that of its lines where it was worked out (SetTax), else as stored.</summary>
        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue
        {
            // Example: lines whose tax transactions have effective tax 10 and 5, plus a line
            // without one, give 15, whatever the stored value. While any line has a tax
            // transaction, the setter changes only the stored fallback, and the getter keeps
            // returning the lines' sum.
            get => CashPaymentEventLines.Any(l => l.TaxTransaction != null)
                ? CashPaymentEventLines.Where(l => l.TaxTransaction != null).Sum(l => l.TaxTransaction.EffectiveTaxAmount.Value)
                : _storedTax;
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

        public DocumentAction DocumentActionIntended { get; set; }

        /// <summary>What was last done with the payment's document (printed, emailed).</summary>
        public DocumentAction DocumentActionPerformed { get; set; }

        public bool ChequeAlreadyPrinted { get; set; }

        public bool? IsElectronicallyProcessed { get; set; }

        public int? ReversedCashPaymentEventId { get; set; }

        public bool DateOccurredIs13Period { get; set; }

        public TransactionSourceOption? CashPaymentEventSource { get; set; }

        public bool IsDeposited { get; set; }

        public string Text01 { get; set; }

        public string Text02 { get; set; }

        public string Text03 { get; set; }

        public bool? TaxablePaymentsReporting { get; set; }

        [InverseProperty(nameof(CashPaymentEventLineBase.CashPaymentEvent))]
        public List<CashPaymentEventLineBase> CashPaymentEventLines { get; set; } = new List<CashPaymentEventLineBase>();

        /// <summary>The lines in their order; a line added here is stored with the event.</summary>
        [NotMapped]
        public IList<ICashPaymentEventLineBase> Lines => _lines ?? (_lines = new LineCollection<ICashPaymentEventLineBase, CashPaymentEventLineBase>(CashPaymentEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>The screen settings kept with the payment while it is worked on (not stored).</summary>
        [NotMapped]
        public IDictionary<string, PropertyObject> Properties => _properties ?? (_properties = new Dictionary<string, PropertyObject>());

        /// <summary>
        /// True as soon as one line is an electronic-payment line, whatever the other lines are.
        /// </summary>
        [NotMapped]
        public bool IsElectronicPayment => CashPaymentEventLines.OfType<ICashPaymentEventElectronicPaymentLine>().Any();

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        /// <summary>Remembers the values read from the file.</summary>
        public void RememberLoadedValues()
        {
            // MarkLoaded records the read date only on its first call, so calling this again keeps
            // the first date.
            MarkLoaded();
            LoadedValues.Remember(this);
        }

        /// <summary>
        /// Each of these wrappers is made on every read and writes straight through to its mapped
        /// field.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        [NotMapped]
        public IMutableAmount PaidToDate => new MutableAmount(() => PaidToDateValue, v => PaidToDateValue = v);

        /// <summary>The reversal pays the amounts back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // A null AmountForeign stays null under negation. AllocatedAmountValue and
            // PaidToDateValue keep their values.
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            EffectiveTaxAmountValue = -EffectiveTaxAmountValue;
            foreach (var line in CashPaymentEventLines)
            {
                // Each line's local and foreign amounts change sign; a null foreign amount stays
                // null.
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (CashPaymentEvent)base.Duplicate();
            // Without this, the copy's Lines would keep wrapping the source's line list.
            copy._lines = null;
            // Line copies come in line-number order and carry no record id, so the duplicate saves
            // them as new rows.
            copy.CashPaymentEventLines = CashPaymentEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPICashPaymentEvent Clone()
        {
            var copy = (CashPaymentEvent)MemberwiseClone();
            copy._lines = null;
            copy.CashPaymentEventLines = CashPaymentEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                // Each cloned line keeps its record id and the source line's tax transaction, so
                // the clone's effective tax is worked out from the same transactions as the
                // source's.
                line.TaxTransaction = l.TaxTransaction;
                return line;
            }).ToList();
            return copy;
        }
    }
}
