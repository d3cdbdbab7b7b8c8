using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>Money received into an account (a receipt or a bank deposit).</summary>
    public class CashReceiptEvent : BusinessEvent, ISAPICashReceiptEvent
    {
        [Column("Amount")]
        public decimal AmountValue { get; set; }

        [Column("EffectiveTaxAmount")]
        public decimal EffectiveTaxAmountValue { get; set; }

        [Column("AllocatedAmount")]
        public decimal AllocatedAmountValue { get; set; }

        public int? AccountId { get; set; }

        public decimal? AmountForeign { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        [NotMapped]
        public IMutableAmount AllocatedAmount => new MutableAmount(() => AllocatedAmountValue, v => AllocatedAmountValue = v);

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        [NotMapped]
        public IMutableAmount EffectiveTaxAmount => new MutableAmount(() => EffectiveTaxAmountValue, v => EffectiveTaxAmountValue = v);

        public ISAPICashReceiptEvent Clone()
        {
            return CloneAs<ISAPICashReceiptEvent>();
        }
    }
}
