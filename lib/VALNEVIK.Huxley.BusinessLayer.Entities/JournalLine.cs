using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A debit or credit of one account in a journal transaction.</summary>
    public class JournalLine : EntityBase, ISAPIJournalLine
    {
        private MutableAmount _amount;

        public int? AccountRecordId { get; set; }

        /// <summary>
        /// Another name for AccountRecordId; not mapped, so only that column holds the account.
        /// </summary>
        [NotMapped]
        public int? AccountId
        {
            get { return AccountRecordId; }
            set { AccountRecordId = value; }
        }

        public int? JobId { get; set; }

        public bool IsCredit { get; set; }

        /// <summary>
        /// Stored in the Amount column; the property name leaves Amount free for the IMutableAmount
        /// wrapper.
        /// </summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal AmountForeign { get; set; }

        public decimal? UnitCount { get; set; }

        public bool Cleared { get; set; }

        public DateTime? ReconciledDate { get; set; }

        [MaxLength(255)]
        public string Description { get; set; }

        public int? JournalTransactionID { get; set; }

        [ForeignKey(nameof(JournalTransactionID))]
        public JournalTransaction JournalTransaction { get; set; }

        [NotMapped]
        public IMutableAmount Amount
        {
            // Built once per instance; reads and writes go through to AmountValue.
            get { return _amount ?? (_amount = new MutableAmount(() => AmountValue, v => AmountValue = v)); }
        }

        /// <summary>
        /// An unsaved copy whose amount is its own.
        /// </summary>
        public override EntityBase Duplicate()
        {
            var copy = (JournalLine)base.Duplicate();
            // Clearing it makes the copy build its own wrapper over its own AmountValue on first
            // use.
            copy._amount = null;
            return copy;
        }

        [NotMapped]
        public IJournalTransaction JournalParent
        {
            get { return JournalTransaction; }
            // Only a JournalTransaction can be set; any other IJournalTransaction throws
            // InvalidCastException.
            set { JournalTransaction = (JournalTransaction)value; }
        }
    }
}
