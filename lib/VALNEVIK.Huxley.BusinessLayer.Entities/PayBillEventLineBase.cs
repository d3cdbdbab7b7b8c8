/*
 * Models one line of a supplier payment, linked to its parent through PayBillEventID and
 * PayBillEvent. Its amount is edited through a wrapper over AmountValue, and its first loaded
 * value is read back from LoadedValues. CloneLine supplies the copies that the parent's Duplicate
 * and Clone build from.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a bill payment: the amount applied to one bill or purchase order; the line kinds extend it.</summary>
    public class PayBillEventLineBase : EntityBase, VALNEVIK.Huxley.Services.API.Events.ISAPIPayBillEventLineBase, IFinanceLine, IGainLossInfoProvider
    {
        public int? PayBillEventID { get; set; }

        [ForeignKey(nameof(PayBillEventID))]
        public PayBillEvent PayBillEvent { get; set; }

        public int LineNumber { get; set; }

        /// <summary>The payables account the payment is debited to.</summary>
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
        /// Returns the AmountValue recorded when the parent remembered loaded values; when that
        /// lookup gives null, the result is 0.
        /// </summary>
        [NotMapped]
        public decimal FirstLoadedLineAmount => (decimal?)LoadedValues.Loaded(this, nameof(AmountValue)) ?? 0m;

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        public PayBillEventLineBase CloneLine()
        {
            // A shallow copy with RecordID 0 and both parent links cleared, so it can be attached
            // to another event.
            var copy = (PayBillEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.PayBillEventID = null;
            copy.PayBillEvent = null;
            return copy;
        }
    }
}
