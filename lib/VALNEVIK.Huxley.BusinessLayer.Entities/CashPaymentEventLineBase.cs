using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a cash payment (spend money) event; the line kinds extend it.</summary>
    public class CashPaymentEventLineBase : EntityBase, ICashPaymentEventLineBase, IAmountsLine
    {
        public int? CashPaymentEventID { get; set; }

        [ForeignKey(nameof(CashPaymentEventID))]
        public CashPaymentEvent CashPaymentEvent { get; set; }

        public int LineNumber { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? TaxCodeId { get; set; }

        /// <summary>Whether the expense of the line has been reimbursed.</summary>
        public bool IsReimbursed { get; set; }

        /// <summary>The tax worked out for the line (set by SetTax; not stored with the line).</summary>
        [NotMapped]
        public ITaxTransaction TaxTransaction { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        public CashPaymentEventLineBase CloneLine()
        {
            var copy = (CashPaymentEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.CashPaymentEventID = null;
            copy.CashPaymentEvent = null;
            return copy;
        }
    }
}
