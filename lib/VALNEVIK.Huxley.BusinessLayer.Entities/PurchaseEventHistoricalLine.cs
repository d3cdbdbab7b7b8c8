/*
 * The single line of a historical purchase, holding its amount, account, job and tax transaction.
 * CloneLine builds on the base copy, then detaches and copies the tax transaction, and flips signs
 * for a reversal.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The single line of a historical purchase (an opening balance): its amount, job and tax.</summary>
    public class PurchaseEventHistoricalLine : PurchaseEventLineBase, IPurchaseEventHistoricalLine
    {
        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        /// <summary>
        /// Stored in the column named Amount; the Amount property below reads and writes this value
        /// directly.
        /// </summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? TaxCodeId { get; set; }

        public int? TaxTransactionId { get; set; }

        [ForeignKey(nameof(TaxTransactionId))]
        [IncludeWithParent]
        public TaxTransaction StoredTaxTransaction { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public ITaxTransaction TaxTransaction
        {
            get => StoredTaxTransaction;
            set
            {
                StoredTaxTransaction = (TaxTransaction)value;
                // Keeps TaxCodeId in step with the transaction, so setting null also clears the
                // tax code.
                TaxCodeId = value?.TaxCodeId;
            }
        }

        public override PurchaseEventLineBase CloneLine(bool reverse)
        {
            var copy = (PurchaseEventHistoricalLine)base.CloneLine(reverse);
            // The copied transaction is new and unsaved, so the copy must not point at the
            // original's row.
            copy.TaxTransactionId = null;
            copy.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(StoredTaxTransaction, reverse);
            if (reverse)
            {
                copy.AmountValue = -AmountValue;
                // A null foreign amount stays null under negation; for a reversal, 120.50 becomes
                // -120.50.
                copy.AmountForeign = -AmountForeign;
            }
            return copy;
        }
    }
}
