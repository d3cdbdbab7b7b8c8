/*
 * Models one refund line that ties an amount to a customer sale, linked to its refund through
 * PayRefundEventID. Its amount is edited through an IMutableAmount over AmountValue, and the
 * parent's Duplicate and Clone copy it through CloneLine.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a customer refund: the amount refunded of one customer credit (sale).</summary>
    public class PayRefundForSaleEventLine : EntityBase, ISAPIPayRefundForSaleEventLine, IFinanceLine, IGainLossInfoProvider
    {
        public int? PayRefundEventID { get; set; }

        [ForeignKey(nameof(PayRefundEventID))]
        public PayRefundEvent PayRefundEvent { get; set; }

        public int LineNumber { get; set; }

        public int? SaleEventId { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        public decimal? GainLossAmount { get; set; }

        public int? GainLossAccountId { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        /// <summary>
        /// Makes a shallow copy with RecordID 0 and no parent link; the parent's Clone then sets
        /// RecordID back to the source line's value.
        /// </summary>
        public PayRefundForSaleEventLine CloneLine()
        {
            var copy = (PayRefundForSaleEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.PayRefundEventID = null;
            copy.PayRefundEvent = null;
            return copy;
        }
    }
}
