/*
 * Holds a supplier payment and its lines as mapped properties, plus wrappers the rest of the
 * program works through. Lines reaches the same PayBillEventLines list that HasLines, Reverse,
 * Duplicate and Clone use, through a collection cached in _lines. RememberLoadedValues records the
 * event and its lines as loaded, and the dirty checks then compare against those records.
 * Duplicate makes an unsaved copy, while Clone keeps the line record ids.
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
    /// <summary>A payment to a supplier out of an account (a cheque or an electronic payment), applied to the supplier's bills and purchase orders.</summary>
    public class PayBillEvent : BusinessEvent, ISAPIPayBillEvent, IVerifiableProperty
    {
        /// <summary>
        /// Cached on the first read of Lines; Duplicate and Clone set it to null on the copy so
        /// that the copy's collection wraps the copy's own line list.
        /// </summary>
        private LineCollection<IPayBillEventLineBase, PayBillEventLineBase> _lines;

        /// <summary>
        /// The column is named Amount while the property is AmountValue, which leaves the name
        /// Amount free for the IMutableAmount wrapper below.
        /// </summary>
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

        public DocumentAction DocumentActionIntended { get; set; }

        public DocumentAction DocumentActionPerformed { get; set; }

        public bool ChequeAlreadyPrinted { get; set; }

        public bool? IsElectronicallyProcessed { get; set; }

        public bool IsDeposited { get; set; }

        public bool IsTransfer { get; set; }

        public string Address { get; set; }

        public string Text01 { get; set; }

        public string Text02 { get; set; }

        public string Text03 { get; set; }

        [NotMapped]
        public bool HasLines => PayBillEventLines.Count > 0;

        [InverseProperty(nameof(PayBillEventLineBase.PayBillEvent))]
        public List<PayBillEventLineBase> PayBillEventLines { get; set; } = new List<PayBillEventLineBase>();

        /// <summary>
        /// Built on first access over PayBillEventLines, and given a getter and a setter for each
        /// line's LineNumber.
        /// </summary>
        [NotMapped]
        public IList<IPayBillEventLineBase> Lines => _lines ?? (_lines =
            new LineCollection<IPayBillEventLineBase, PayBillEventLineBase>(PayBillEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>
        /// A new wrapper is made on each read; its lambdas read and write AmountValue, so a change
        /// made through it lands in the mapped column.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        /// <summary>
        /// True as soon as any named property is dirty; an empty sequence gives false.
        /// </summary>
        public bool AreThesePropertiesDirty(IEnumerable<string> propertyNames)
        {
            return propertyNames.Any(IsPropertyDirty);
        }

        /// <summary>Remembers the values read from the file, the event's and its lines'.</summary>
        public void RememberLoadedValues()
        {
            // Marks the event loaded before recording values, then records each line present at
            // this moment; lines added after this call are not recorded here.
            MarkLoaded();
            LoadedValues.Remember(this);
            foreach (var line in PayBillEventLines)
            {
                LoadedValues.Remember(line);
            }
        }

        /// <summary>The reversal takes the payment back: the event's and every line's amounts change sign.</summary>
        public override void Reverse()
        {
            // The base reversal runs first, then the signs flip: an AmountValue of 150 becomes
            // -150, and a null AmountForeign or GainLossAmount stays null under C#'s lifted
            // negation.
            base.Reverse();
            AmountValue = -AmountValue;
            AmountForeign = -AmountForeign;
            foreach (var line in PayBillEventLines)
            {
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
                line.GainLossAmount = -line.GainLossAmount;
            }
        }

        public override EntityBase Duplicate()
        {
            // Lines are cloned in LineNumber order, each with RecordID 0 and no parent, so the
            // copy is saved as new rows.
            var copy = (PayBillEvent)base.Duplicate();
            copy._lines = null;
            copy.PayBillEventLines = PayBillEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIPayBillEvent Clone()
        {
            // MemberwiseClone would share _lines and the line list with the original, so both are
            // replaced. Each cloned line keeps its RecordID but loses its parent link, and the
            // source order is kept.
            var copy = (PayBillEvent)MemberwiseClone();
            copy._lines = null;
            copy.PayBillEventLines = PayBillEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
