/*
 * Holds one line of a customer payment: its account, job and amounts, any exchange gain or loss,
 * and the loaded values it can be compared against. The sale and sale order line kinds add only
 * the id of what they pay.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a customer payment: the amount applied to one sale or sale order; the line kinds extend it.</summary>
    public class ReceivePaymentEventLineBase : EntityBase, ISAPIReceivePaymentEventLineBase, IFinanceLine, IGainLossInfoProvider
    {
        public int? ReceivePaymentEventID { get; set; }

        [ForeignKey(nameof(ReceivePaymentEventID))]
        public ReceivePaymentEvent ReceivePaymentEvent { get; set; }

        public int LineNumber { get; set; }

        /// <summary>The receivables account the payment is credited to.</summary>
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
        /// The AmountValue remembered at load, or 0 when nothing was remembered.
        /// </summary>
        [NotMapped]
        public decimal FirstLoadedLineAmount => (decimal?)LoadedValues.Loaded(this, nameof(AmountValue)) ?? 0m;

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        public ReceivePaymentEventLineBase CloneLine()
        {
            // MemberwiseClone keeps the runtime type, so a sale or sale order line stays that kind
            // and keeps its SaleEventId or SaleOrderId. RecordID 0 and the cleared links make it a
            // new line that belongs to no payment until it is added to one.
            var copy = (ReceivePaymentEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.ReceivePaymentEventID = null;
            copy.ReceivePaymentEvent = null;
            return copy;
        }
    }
}
