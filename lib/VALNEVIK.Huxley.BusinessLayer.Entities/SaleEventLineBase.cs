using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a sale (invoice), of any layout; its place on the sale is LineNumber. The account, job, amount and
    /// tax transaction (stored with the line) are kept for every layout; a header or subtotal line leaves them empty.
    /// </summary>
    public abstract class SaleEventLineBase : EntityBase, ISaleEventLineBase, VALNEVIK.Huxley.Services.API.Entities.ISAPISaleLineProjection
    {
        public int? SaleEventId { get; set; }

        [ForeignKey(nameof(SaleEventId))]
        public SaleEvent SaleEvent { get; set; }

        public int LineNumber { get; set; }

        public string Description { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        /// <summary>The amount of the line net of tax, as stored.</summary>
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        /// <summary>The tax code of the line's tax transaction (kept for the look-ups by tax code).</summary>
        public int? TaxCodeId { get; set; }

        public int? TaxTransactionId { get; set; }

        [ForeignKey(nameof(TaxTransactionId))]
        [IncludeWithParent]
        public TaxTransaction StoredTaxTransaction { get; set; }

        /// <summary>The amount of the line net of tax; setting it takes the value of the amount given.</summary>
        [NotMapped]
        public IMutableAmount Amount
        {
            get => new MutableAmount(() => AmountValue, v => AmountValue = v);
            set => AmountValue = value?.Value ?? 0m;
        }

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

        /// <summary>A copy of the line that belongs to no sale yet; amounts and tax change sign for a reversal.</summary>
        public virtual SaleEventLineBase CloneLine(bool reverse)
        {
            var copy = (SaleEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.SaleEventId = null;
            copy.SaleEvent = null;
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
