/*
 * Holds one line of a supplier refund: the purchase refunded, the account, job and amounts, and
 * any exchange gain or loss with the account it goes to.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a supplier refund: the amount refunded of one supplier debit (purchase).</summary>
    public class ReceiveRefundForPurchaseEventLine : EntityBase, ISAPIReceiveRefundForPurchaseEventLine, IFinanceLine, IGainLossInfoProvider
    {
        public int? ReceiveRefundEventID { get; set; }

        [ForeignKey(nameof(ReceiveRefundEventID))]
        public ReceiveRefundEvent ReceiveRefundEvent { get; set; }

        public int LineNumber { get; set; }

        public int PurchaseEventId { get; set; }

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
        /// Returns a copy with RecordID 0 and no link to a refund, so it is stored as a new line
        /// once it is added to one. ReceiveRefundEvent uses it for Duplicate, and for Clone after
        /// putting the RecordID back.
        /// </summary>
        public ReceiveRefundForPurchaseEventLine CloneLine()
        {
            var copy = (ReceiveRefundForPurchaseEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.ReceiveRefundEventID = null;
            copy.ReceiveRefundEvent = null;
            return copy;
        }
    }
}
