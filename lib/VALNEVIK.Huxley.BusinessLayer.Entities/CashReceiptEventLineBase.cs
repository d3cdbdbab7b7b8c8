using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a cash receipt (receive money) or bank deposit event; the line kinds extend it.</summary>
    public class CashReceiptEventLineBase : EntityBase, ICashReceiptEventLineBase, IAmountsLine
    {
        public int? CashReceiptEventID { get; set; }

        [ForeignKey(nameof(CashReceiptEventID))]
        public CashReceiptEvent CashReceiptEvent { get; set; }

        public int LineNumber { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? TaxCodeId { get; set; }

        /// <summary>The tax worked out for the line (set by SetTax; not stored with the line).</summary>
        [NotMapped]
        public ITaxTransaction TaxTransaction { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        public CashReceiptEventLineBase CloneLine()
        {
            var copy = (CashReceiptEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.CashReceiptEventID = null;
            copy.CashReceiptEvent = null;
            return copy;
        }
    }
}
