/*
 * Holds one line of a general journal entry: the account, job, tax code, side, amount and units of
 * the line, linked to its entry by GeneralAccountingEventID. Amount is a view that reads and
 * writes the stored AmountValue, and CloneLine gives a copy of the line that belongs to no entry.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a general journal entry.</summary>
    public class GeneralAccountingEventLine : EntityBase, IGeneralAccountingEventLine, IAmountsLine
    {
        public int? GeneralAccountingEventID { get; set; }

        [ForeignKey(nameof(GeneralAccountingEventID))]
        public GeneralAccountingEvent GeneralAccountingEvent { get; set; }

        public int LineNumber { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        public bool IsCredit { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public decimal? UnitCount { get; set; }

        public int? TaxCodeId { get; set; }

        /// <summary>The tax worked out for the line (set by SetTax; not stored with the line).</summary>
        [NotMapped]
        public ITaxTransaction TaxTransaction { get; set; }

        /// <summary>
        /// Null until TaxTransaction is set, because of the null-conditional read.
        /// </summary>
        [NotMapped]
        public IAmount EffectiveTaxAmount => TaxTransaction?.EffectiveTaxAmount;

        /// <summary>
        /// Each read builds a new wrapper whose getter and setter go straight to AmountValue, so a
        /// value written through it lands in the Amount column and the wrapper holds nothing
        /// itself.
        /// </summary>
        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        /// <summary>
        /// Shallow copy, so TaxTransaction and other references are shared with the source;
        /// RecordID 0 and the cleared parent key and navigation leave the copy with no identity or
        /// entry of its own.
        /// </summary>
        public GeneralAccountingEventLine CloneLine()
        {
            var copy = (GeneralAccountingEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.GeneralAccountingEventID = null;
            copy.GeneralAccountingEvent = null;
            return copy;
        }
    }
}
