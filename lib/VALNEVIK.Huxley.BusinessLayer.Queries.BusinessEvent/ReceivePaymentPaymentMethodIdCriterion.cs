using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The customer payments made with the payment method.</summary>
    public class ReceivePaymentPaymentMethodIdCriterion : PropertyCriterion
    {
        public ReceivePaymentPaymentMethodIdCriterion(int paymentMethodId)
            : base("PaymentMethodId", paymentMethodId, false)
        {
        }
    }
}
