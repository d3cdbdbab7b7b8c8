using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Supplier : Card, ISupplier
    {
        public Supplier()
        {
            Type = CardType.Supplier;
        }

        public SupplierBuyingDetails BuyingDetails { get; set; } = new SupplierBuyingDetails();

        public int? SupplierPaymentDetailsId { get; set; }

        /// <summary>How the supplier is paid, with its bank account (a row of its own, read with the supplier).</summary>
        [IncludeWithParent]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(SupplierPaymentDetailsId))]
        public SupplierPaymentDetails PaymentDetails { get; set; } = new SupplierPaymentDetails();

        public CardPaymentDetails RefundDetails { get; set; } = new CardPaymentDetails();

        ISupplierBuyingDetails ISupplier.BuyingDetails => BuyingDetails;

        ISupplierPaymentDetails ISupplier.PaymentDetails => PaymentDetails;

        ICardPaymentDetails ISupplier.RefundDetails => RefundDetails;

        public override EntityBase Duplicate()
        {
            var copy = (Supplier)base.Duplicate();
            copy.PaymentDetails = PaymentDetails?.Copy();
            copy.SupplierPaymentDetailsId = null;
            return copy;
        }
    }
}
