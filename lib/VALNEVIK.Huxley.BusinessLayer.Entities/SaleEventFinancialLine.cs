using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale event line that carries an amount and its tax transaction (stored with the line); the event it
    /// belongs to is its parent.
    /// </summary>
    public abstract class SaleEventFinancialLine : SaleEventLineBase, ISAPISaleEventFinancialLine, ISaleEventFinancialLine, IDescriptionLine
    {
        [NotMapped]
        public IAggregateRoot Parent { get; set; }

        public bool IsTaxBasePrice { get; set; }

        /// <summary>The tax code of the line's tax transaction (kept for the look-ups by tax code).</summary>
        public int? TaxCodeId { get; set; }

        public int? TaxTransactionId { get; set; }

        [ForeignKey(nameof(TaxTransactionId))]
        [IncludeWithParent]
        public TaxTransaction StoredTaxTransaction { get; set; }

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

        IMutableAmount IAmountsLine.Amount => AmountOfLine;

        IMutableAmount IFinanceLine.Amount => AmountOfLine;

        IMutableAmount ISaleEventFinancialLine.Amount => AmountOfLine;

        private IMutableAmount AmountOfLine => new MutableAmount(() => Amount, v => Amount = v);

        public override SaleEventLineBase CloneLine(bool reverse)
        {
            var copy = (SaleEventFinancialLine)base.CloneLine(reverse);
            copy.TaxTransactionId = null;
            copy.StoredTaxTransaction = PurchaseEventTaxTransactions.Copy(StoredTaxTransaction, reverse);
            return copy;
        }
    }
}
