/*
 * Holds one credit settlement line's account, job, description, amounts and gain or loss, tied to
 * its event through SettleSaleReturnEventID. Amount wraps AmountValue for reads and writes.
 * CloneLine makes a shallow copy detached from its event and record; the event's Duplicate and
 * Clone use it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a credit settlement: the amount applied to one invoice or sale order; the line kinds extend it.</summary>
    public class SettleSaleReturnEventLineBase : EntityBase, ISAPISettleSaleReturnEventLineBase, IFinanceLine, IGainLossInfoProvider
    {
        public int? SettleSaleReturnEventID { get; set; }

        [ForeignKey(nameof(SettleSaleReturnEventID))]
        public SettleSaleReturnEvent SettleSaleReturnEvent { get; set; }

        public int LineNumber { get; set; }

        /// <summary>The receivables account the settlement is credited to.</summary>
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

        public SettleSaleReturnEventLineBase CloneLine()
        {
            // MemberwiseClone keeps the runtime type, so an invoice or sale order line copies as
            // the same kind, with its target id.
            var copy = (SettleSaleReturnEventLineBase)MemberwiseClone();
            // With a zero record id and null event links, the copy counts as a new line that
            // belongs to no event until it is added to one's list.
            copy.RecordID = 0;
            copy.SettleSaleReturnEventID = null;
            copy.SettleSaleReturnEvent = null;
            return copy;
        }
    }
}
