using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A purchase line that posts an amount to an account, with its tax transaction (stored with the line).
    /// </summary>
    public abstract class PurchaseEventFinancialLine : PurchaseEventLineBase, IPurchaseEventFinancialLine, IFinanceLine, ITaxableLine, IDescriptionLine
    {
        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        /// <summary>The tax code of the line's tax transaction (kept for the look-ups by tax code).</summary>
        public int? TaxCodeId { get; set; }

        public int? TaxTransactionId { get; set; }

        [ForeignKey(nameof(TaxTransactionId))]
        [IncludeWithParent]
        public TaxTransaction StoredTaxTransaction { get; set; }

        /// <summary>Whether the expense of the line has been reimbursed.</summary>
        public bool IsReimbursed { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public ITaxTransaction TaxTransaction
        {
            get => StoredTaxTransaction;
            set
            {
                StoredTaxTransaction = (TaxTransaction)value;
                TaxCodeId = value?.TaxCodeId;
            }
        }

        public override PurchaseEventLineBase CloneLine(bool reverse)
        {
            var copy = (PurchaseEventFinancialLine)base.CloneLine(reverse);
            copy.TaxTransactionId = null;
            copy.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(StoredTaxTransaction, reverse);
            if (reverse)
            {
                copy.AmountValue = -AmountValue;
                copy.AmountForeign = -AmountForeign;
            }
            return copy;
        }
    }
}
