using VALNEVIK.Huxley.API.Entities.Lines;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A purchase order line that carries an amount and its tax; the order it belongs to is its parent.
    /// </summary>
    public abstract class PurchaseOrderFinancialLine : PurchaseOrderLineBase, IPurchaseOrderFinancialLine, VALNEVIK.Huxley.BusinessLayer.API.IFinanceLine, VALNEVIK.Huxley.BusinessLayer.API.ITaxableLine
    {
        [NotMapped]
        public IAggregateRoot Parent { get; set; }

        /// <summary>The tax transaction of the line, stored with it (a bill made from the order keeps it).</summary>
        [ForeignKey("TaxTransactionId")]
        [IncludeWithParent]
        public TaxTransaction StoredTaxTransaction { get; set; }

        [NotMapped]
        public ITaxTransaction TaxTransaction
        {
            get => StoredTaxTransaction;
            set => StoredTaxTransaction = (TaxTransaction)value;
        }

        public bool IsTaxBasePrice { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public int? TaxCodeId { get; set; }

        /// <summary>
        /// The amount of the line (net of tax), as stored.
        /// </summary>
        public decimal LineAmount { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineAmount, v => LineAmount = v);

        public decimal? AmountForeign { get; set; }

        /// <summary>
        /// The tax of the line as last worked out (its tax transaction's, when it has one).
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// The tax of the line: its tax transaction's when it has one, otherwise the tax stored with it.
        /// </summary>
        [NotMapped]
        public decimal EffectiveTax => TaxTransaction != null ? TaxTransaction.EffectiveTaxAmount.Value : TaxAmount;

        public override PurchaseOrderLineBase DuplicateLine()
        {
            var copy = (PurchaseOrderFinancialLine)base.DuplicateLine();
            copy.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(StoredTaxTransaction, false);
            return copy;
        }
    }
}
