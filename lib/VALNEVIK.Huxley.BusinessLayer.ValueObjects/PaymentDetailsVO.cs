using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>How a payment was made: its payment method and the banking details written on it.</summary>
    public class PaymentDetailsVO : IPaymentDetails, IBankPaymentDetails
    {
        public int PaymentMethodId { get; set; }

        public string PaymentNotes { get; set; }
    }
}
