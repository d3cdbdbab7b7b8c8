/*
 * Holds one settlement line's account, job, description, amounts and gain or loss, tied to its
 * event through SettlePurchaseReturnEventID. Amount wraps AmountValue for reads and writes.
 * CloneLine makes a shallow copy detached from its event and record; the event's Duplicate and
 * Clone use it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a debit settlement: the amount applied to one bill or purchase order; the line kinds extend it.</summary>
    public class SettlePurchaseReturnEventLineBase : EntityBase, ISAPISettlePurchaseReturnEventLineBase, IFinanceLine, IGainLossInfoProvider
    {
        public int? SettlePurchaseReturnEventID { get; set; }

        [ForeignKey(nameof(SettlePurchaseReturnEventID))]
        public SettlePurchaseReturnEvent SettlePurchaseReturnEvent { get; set; }

        public int LineNumber { get; set; }

        /// <summary>The payables account the settlement is debited to.</summary>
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

        public SettlePurchaseReturnEventLineBase CloneLine()
        {
            // MemberwiseClone keeps the runtime type, so a bill or purchase order line copies as
            // the same kind, with its target id.
            var copy = (SettlePurchaseReturnEventLineBase)MemberwiseClone();
            // With a zero record id and null event links, the copy counts as a new line that
            // belongs to no event until it is added to one's list.
            copy.RecordID = 0;
            copy.SettlePurchaseReturnEventID = null;
            copy.SettlePurchaseReturnEvent = null;
            return copy;
        }
    }
}
